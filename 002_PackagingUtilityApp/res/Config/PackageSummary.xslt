<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the summary of a built package (SUMMARY_DATA, made by ProgressViewModel) into PackageSummary.html. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8" />

  <xsl:template match="/SUMMARY_DATA">
    <html>
      <head>
        <title><xsl:value-of select="TITLE_BAR" /></title>
        <style>
          body { font-family: Segoe UI, Arial, sans-serif; font-size: 10pt; }
          table { border-collapse: collapse; margin-bottom: 12pt; }
          th, td { border: 1px solid #999; padding: 2pt 6pt; text-align: left; vertical-align: top; }
        </style>
      </head>
      <body>
        <h1><xsl:value-of select="TITLE_BAR" /></h1>
        <table>
          <tr><th>Package</th><td><xsl:value-of select="PACKAGE_NAME" /></td></tr>
          <tr><th>Manufacturer</th><td><xsl:value-of select="MANUFACTURERS" /></td></tr>
          <tr><th>Silent install</th><td><xsl:value-of select="SILENT_INSTALL" /></td></tr>
          <tr><th>Licence shown during install</th><td><xsl:value-of select="HIDE_EULA != 'True'" /></td></tr>
          <tr><th>Printer chosen during install</th><td><xsl:value-of select="HIDE_DISCOVERY != 'True'" /></td></tr>
          <xsl:if test="COMMAND_LINE_SYNTAX">
            <tr><th>Command line</th><td><xsl:value-of select="COMMAND_LINE_SYNTAX" /></td></tr>
          </xsl:if>
        </table>

        <xsl:if test="DEVICE">
          <h2>Printers</h2>
          <table>
            <tr><th>Name</th><th>Driver</th><th>Port type</th><th>Port</th><th>Host</th><th>Default</th><th>Shared as</th><th>Location</th><th>Comment</th><th>Driver configuration</th></tr>
            <xsl:for-each select="DEVICE">
              <tr>
                <td><xsl:value-of select="PRINTER_NAME" /></td>
                <td><xsl:value-of select="DRIVER_NAME" /></td>
                <td><xsl:value-of select="PORT_TYPE" /></td>
                <td><xsl:value-of select="PORT_NAME" /></td>
                <td><xsl:value-of select="HOST_NAME" /></td>
                <td><xsl:value-of select="SET_DEFAULT" /></td>
                <td><xsl:if test="DEVICE_SHARED = 'true'"><xsl:value-of select="DEVICE_SHARE_NAME" /></xsl:if></td>
                <td><xsl:value-of select="DEVICE_SHARE_LOCATION" /></td>
                <td><xsl:value-of select="DEVICE_SHARE_COMMENTS" /></td>
                <td><xsl:value-of select="DRIVERCONFIG_PATH" /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>

        <xsl:if test="APPLICATION">
          <h2>Applications</h2>
          <table>
            <tr><th>Name</th><th>Version</th><th>Size</th><th>Description</th></tr>
            <xsl:for-each select="APPLICATION">
              <tr>
                <td><xsl:value-of select="APPLICATION_NAME" /></td>
                <td><xsl:value-of select="APPLICATION_VERSION" /></td>
                <td><xsl:value-of select="APPLICATION_SIZE" /></td>
                <td><xsl:value-of select="APPLICATION_DESCRIPTION" /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
