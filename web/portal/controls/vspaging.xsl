<?xml version="1.0" encoding="utf-8"?>
<!-- The page links that vsPaging.PageListing builds: pages/page (name, link, current). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/pages">
    <xsl:for-each select="page">
      <xsl:choose>
        <xsl:when test="current = 'true'"><b><xsl:value-of select="name" /></b></xsl:when>
        <xsl:otherwise><a href="{link}"><xsl:value-of select="name" /></a></xsl:otherwise>
      </xsl:choose>
      <xsl:text> </xsl:text>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
