/*
 * Two plain enums: spritesheet plist formats and texture resolutions, with no logic.
 */
using UnityEngine;

public enum SpritesheetPlistFormat{COCOS2D_ORIGINAL, COCOS2D_0_99_4, COCOS2D, ZWOPTEX}
public enum TextureResolution {IPAD_RETINA, IPAD, NULL}
