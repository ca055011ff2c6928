<?xml version="1.0" encoding="utf-8"?>
<!-- The sites that desktop_sitelist.LoadList writes: site_list/site. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/site_list">
    <table class="list">
      <tr><th>Site</th><th>Title</th><th>Description</th><th></th></tr>
      <xsl:for-each select="site">
        <tr>
          <xsl:if test="odd = 'true'"><xsl:attribute name="class">odd</xsl:attribute></xsl:if>
          <td><a href="{link}"><xsl:value-of select="SiteName" /></a></td>
          <td><xsl:value-of select="Title" /></td>
          <td><xsl:value-of select="Description" /></td>
          <td><a href="{edit_link}">edit</a></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
