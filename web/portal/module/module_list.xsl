<?xml version="1.0" encoding="utf-8"?>
<!-- The module list that module_list writes: module_list/module (link, edit_link, ModuleID, Name, Description, odd). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/module_list">
    <table class="module_list">
      <tr><th>ModuleID</th><th>Name</th><th>Description</th><th></th></tr>
      <xsl:for-each select="module">
        <tr>
          <td><a href="{link}"><xsl:value-of select="ModuleID" /></a></td>
          <td><xsl:value-of select="Name" /></td>
          <td><xsl:value-of select="Description" /></td>
          <td><a href="{edit_link}">Edit</a></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
