# Manifest of the PrintManagement stand-in (see PrintManagement.psm1).
@{
    RootModule        = 'PrintManagement.psm1'
    ModuleVersion     = '1.0.0'
    GUID              = '5f0c4a52-4f0e-4d1c-9a57-2f6d2b8f7a31'
    Description       = 'Stand-in for the PrintManagement queue property cmdlets; state in the file named by PDCU_PRINTER_PROPERTIES.'
    FunctionsToExport = @('Get-PrinterProperty', 'Set-PrinterProperty')
    CmdletsToExport   = @()
    AliasesToExport   = @()
}
