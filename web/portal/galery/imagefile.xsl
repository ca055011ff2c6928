<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/galery">
    <table>
      <xsl:for-each select="row">
        <tr>
          <xsl:for-each select="img">
            <td>
              <a href="{js}"><img src="{imgpath}" alt="{imgname}" width="100" /></a><br />
              <xsl:value-of select="imgname" /> <a href="{del_url}">[delete]</a>
            </td>
          </xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
