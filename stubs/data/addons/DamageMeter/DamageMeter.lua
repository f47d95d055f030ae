-- DamageMeter 1.0
DamageMeter = { window = "party" }
