<?xml version="1.0" encoding="utf-8"?>
<!-- A project's harvested output groups, compiled as heat wrote them: each group's DirectoryRef and ComponentGroup
     are named "<project>.<group>", as the designer's project output directory and ComponentGroupRef are. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="projectName" />
  <xsl:param name="projectFilePath" />
  <xsl:param name="intermediateDir" />
  <xsl:template match="@*|node()">
    <xsl:copy><xsl:apply-templates select="@*|node()" /></xsl:copy>
  </xsl:template>
</xsl:stylesheet>
