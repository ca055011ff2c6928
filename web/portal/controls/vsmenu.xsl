<?xml version="1.0" encoding="utf-8"?>
<!-- The window menu that Window.ShowAdminMenu builds: ActionMenu/MenuID and ActionMenu/Menu (text, url, imgurl). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/ActionMenu">
    <div class="window_menu" id="menu_{MenuID}">
      <xsl:for-each select="Menu">
        <a href="{url}"><xsl:value-of select="text" /></a>
        <xsl:if test="position() != last()"> | </xsl:if>
      </xsl:for-each>
    </div>
  </xsl:template>
</xsl:stylesheet>
