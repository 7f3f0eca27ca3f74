# Stand-in for the Windows PrintManagement module (the print system's queue property cmdlets), used where
# there is no Windows print system. Each queue's properties are kept in one JSON file,
# { "<queue>": { "<property>": "<value>", ... }, ... }, whose path the environment variable
# PDCU_PRINTER_PROPERTIES gives. A queue exists when it has an entry in that file.

function Read-PropertyStore {
    $path = $env:PDCU_PRINTER_PROPERTIES
    if (-not $path) { throw "PDCU_PRINTER_PROPERTIES is not set" }
    if (-not (Test-Path -LiteralPath $path)) { return @{} }
    $text = Get-Content -LiteralPath $path -Raw
    if (-not $text) { return @{} }
    return ConvertFrom-Json -InputObject $text -AsHashtable
}

function Get-PrinterProperty {
    [CmdletBinding()]
    param(
        [Parameter(Mandatory = $true)][string]$PrinterName,
        [string]$PropertyName
    )
    $store = Read-PropertyStore
    if (-not $store.ContainsKey($PrinterName)) {
        Write-Error "The specified printer was not found: $PrinterName"
        return
    }
    $queue = $store[$PrinterName]
    $names = if ($PropertyName) { @($PropertyName) } else { @($queue.Keys) }
    foreach ($name in $names) {
        if (-not $queue.ContainsKey($name)) {
            Write-Error "The specified property was not found: $name"
            continue
        }
        [pscustomobject]@{ PrinterName = $PrinterName; PropertyName = $name; Type = 'String'; Value = [string]$queue[$name] }
    }
}

function Set-PrinterProperty {
    [CmdletBinding()]
    param(
        [Parameter(Mandatory = $true)][string]$PrinterName,
        [Parameter(Mandatory = $true)][string]$PropertyName,
        [Parameter(Mandatory = $true)][AllowEmptyString()][string]$Value
    )
    $store = Read-PropertyStore
    if (-not $store.ContainsKey($PrinterName)) {
        Write-Error "The specified printer was not found: $PrinterName"
        return
    }
    $store[$PrinterName][$PropertyName] = $Value
    ConvertTo-Json -InputObject $store -Depth 3 | Set-Content -LiteralPath $env:PDCU_PRINTER_PROPERTIES -Encoding utf8
}

Export-ModuleMember -Function Get-PrinterProperty, Set-PrinterProperty
