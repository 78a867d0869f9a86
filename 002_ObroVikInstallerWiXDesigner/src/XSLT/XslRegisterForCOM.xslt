<?xml version="1.0" encoding="utf-8"?>
<!-- Lists, one a line, what a step of the COM harvest works on: the files to harvest (HeatFiles), the harvested
     XML to transform (TransformFiles) or the transformed sources to compile (CompileFiles). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8" />
  <xsl:param name="operationType" />
  <xsl:param name="intermediateDir" />
  <xsl:template match="/">
    <xsl:for-each select="RegisterForCOM/Item[@Type='File']">
      <xsl:choose>
        <xsl:when test="$operationType = 'HeatFiles'"><xsl:value-of select="@Path" /></xsl:when>
        <xsl:when test="$operationType = 'TransformFiles'"><xsl:value-of select="concat($intermediateDir, '_', @Name, '.com.xml')" /></xsl:when>
        <xsl:otherwise><xsl:value-of select="concat($intermediateDir, '_', @Name, '.com.wsx')" /></xsl:otherwise>
      </xsl:choose>
      <xsl:text>&#10;</xsl:text>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
