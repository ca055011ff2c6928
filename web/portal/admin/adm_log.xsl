<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" />
<xsl:template match="/">
<table>
<tr><th>Date</th><th>Visitors</th><th>Registrations</th></tr>
<xsl:for-each select="logs/log">
<tr>
<xsl:if test="odd"><xsl:attribute name="class">odd</xsl:attribute></xsl:if>
<td><xsl:value-of select="date" /></td><td><xsl:value-of select="users" /></td><td><xsl:value-of select="regs" /></td>
</tr>
</xsl:for-each>
</table>
</xsl:template>
</xsl:stylesheet>
