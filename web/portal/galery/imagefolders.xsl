<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/folders">
    <table>
      <xsl:for-each select="row">
        <tr>
          <xsl:for-each select="folder">
            <td>
              <a href="{link}"><xsl:value-of select="name" /></a>
              <xsl:if test="name != '..'"> <a href="{del_url}">[delete]</a></xsl:if>
            </td>
          </xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
