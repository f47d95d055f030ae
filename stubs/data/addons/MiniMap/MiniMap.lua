-- MiniMap 1.1
MiniMap = { scale = 1.5, showCoords = true }
