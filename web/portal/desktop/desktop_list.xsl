<?xml version="1.0" encoding="utf-8"?>
<!-- The desktops that desktop_list.LoadList writes: desktop_list/desktop. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/desktop_list">
    <table class="list">
      <tr><th>Desktop</th><th>Site</th><th>Title</th><th>Description</th><th>Home</th><th>Order</th><th></th></tr>
      <xsl:for-each select="desktop">
        <tr>
          <xsl:if test="odd = 'true'"><xsl:attribute name="class">odd</xsl:attribute></xsl:if>
          <td><a href="{link}"><xsl:value-of select="DesktopName" /></a></td>
          <td><xsl:value-of select="SiteName" /></td>
          <td><xsl:value-of select="Title" /></td>
          <td><xsl:value-of select="Description" /></td>
          <td><xsl:value-of select="IsHome" /></td>
          <td><xsl:value-of select="OrderIndex" /></td>
          <td><a href="{edit_link}">edit</a></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
