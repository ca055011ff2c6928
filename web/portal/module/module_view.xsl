<?xml version="1.0" encoding="utf-8"?>
<!-- The domains that module_view writes: Module/Domain (Name, Keyword, Description, domain_edit, action_new) and its Action rows. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Module">
    <xsl:for-each select="Domain">
      <h4><a href="{domain_edit}"><xsl:value-of select="Keyword" /></a> - <xsl:value-of select="Name" /></h4>
      <p><xsl:value-of select="Description" /></p>
      <table class="action_list">
        <tr><th>Action</th><th>ControlPath</th><th>SettingPath</th><th>IsView</th></tr>
        <xsl:for-each select="Action">
          <tr>
            <td><a href="{action_edit}"><xsl:value-of select="Keyword" /></a></td>
            <td><xsl:value-of select="ControlPath" /></td>
            <td><xsl:value-of select="SettingPath" /></td>
            <td><xsl:value-of select="IsView" /></td>
          </tr>
        </xsl:for-each>
      </table>
      <a href="{action_new}">New action</a>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
