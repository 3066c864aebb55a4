; Torch check: wait while Z is jogged up, then go to the G28 position in X and Y
M200 "Jog Z Up to a safe height. Press Cycle Start to move to G28 Torch Check Position"
G91 G28 X0 Y0
G90
