/*
 * Serializable settings record for a car's on-screen display, holding only public fields and no
 * logic. The fields fall into groups: text readouts for gear and digital speed (offset, font,
 * size, style, color), analog dials for turbo, speed, rpm and fuel (dial texture, needle texture,
 * sizes, needle pivot, start and end angles), bars for rpm and fuel (a bar texture and a
 * background texture), and a tire image. Each group carries a screen width and height, one or two
 * depth values and a bool switch. Every switch defaults to false, so a freshly created record has
 * no element turned on.
 */
using UnityEngine;
using System;

[System.Serializable]
public class IRDSCarHUDSettings
{
    /// <summary>
    /// The gear and speed text groups share the same default offset, 762 by 510; every other number
    /// in the record starts at zero until set in the inspector.
    /// </summary>
    public float gearOffSetX = 762.0f;
    public float gearOffSetY = 510.0f;
    public int GearfontSize;
    public Color gearColor;
    public float gearScreenWidth;
    public float gearScreenHeight;
    public bool gearGui = false;
    public float gearDepth;
    public Font gearFont;
    public FontStyle gearFontStyle;

    public float speedOffSetX = 762.0f;
    public float speedOffSetY = 510.0f;
    public int speedfontSize;
    public Color speedColor;
    public float digitalSpeedScreenWidth;
    public float digitalSpeedScreenHeight;
    public bool digitalSpeed = false;
    public float speedDepth;
    public Font speedFont;
    public FontStyle speedFontStyle;

    /// <summary>
    /// The turbo dial group sets the layout that the speed, rpm and fuel dial groups repeat: a dial
    /// texture with size and position, a Texture2D needle with its own size and pivot, a stop and a
    /// top angle, a switch and a depth.
    /// </summary>
    public float turboGaugeDialscreenWidth;
    public float turboGaugeDialscreenHeight;
    public Texture2D needleTurboTex;
    public Vector2 dialTurboPos;
    public float stopTurboAngle;
    public float topTurboAngle;
    public float dialTurboWidth;
    public float dialTurboHeight;
    public float needleTurboWidth;
    public float needleTurboHeight;
    public Texture dialTurboTexture;
    public Vector2 needleCenterTurbo;  
    public bool turboGui = false;
    public float turboDepth;
    
    public float speedGaugeDialscreenWidth;
    public float speedGaugeDialscreenHeight;
    public Texture2D needleSpeedoTex;
    public Vector2 dialSpeedoPos;
    public float stopSpeedoAngle;
    public float topSpeedoAngle;
    public float dialSpeedoWidth;
    public float dialSpeedoHeight;
    public float needleSpeedoWidth;
    public float needleSpeedoHeight;
    public Texture dialSpeedoTexture;
    public Vector2 needleCenterSpeedo;
    /// <summary>
    /// Next to the dial geometry, the speed group and the rpm group each carry one more value,
    /// topSpeed here and topRpm below.
    /// </summary>
    public float topSpeed;
    public float speedGaugeDepth;
    public bool analogSpeed = false ;

    public float rpmGaugeDialscreenWidth;
    public float rpmGaugeDialscreenHeight;
    public Texture2D needleAcceloTex;
    public Vector2 dialAcceloPos;
    public float stopAcceloAngle;
    public float topAcceloAngle;
    public float dialAcceloWidth;
    public float dialAcceloHeight;
    public float needleAcceloWidth;
    public float needleAcceloHeight;
    public Texture dialAcceloTexture;
    public Vector2 needleCenterAccelo;
    public bool analogTachoGauge = false;
    public float tachoanalogDepth;
    public float topRpm;

    public float rpmBarDialscreenWidth;
    public float rpmBarDialscreenHeight;
    public Vector2 dialPos;      
    public float dialRpmWidth;
    public float dialRpmHeight;
    public Texture tachoBarTexture;
    public Texture tachoBGTexture;
    public bool analogTachoBar = false;
    /// <summary>
    /// The two bar groups differ from the rest in having two textures and two depth fields each.
    /// </summary>
    public float tachoBarDepth1;
    public float tachoBarDepth2;
    
    public float fuelBarDialscreenWidth;
    public float fuelBarDialscreenHeight;
    public Vector2 dialFuelPos;
    public float dialFuelWidth;
    public Texture fuelBarTexture;
    public Texture fuelBGTexture;
    public float dialFuelHeight;
    public bool analogBarFuel = false;
    public float fuelBarDepth1;
    public float fuelBarDepth2;
   
    public float fuelGaugeDialscreenWidth;
    public float fuelGaugeDialscreenHeight;
    public Texture2D needleFuelGaugeTex;
    public Vector2 dialFuelGaugePos;
    public float stopFuelGaugeAngle;
    public float topFuelGaugeAngle;
    public float dialFuelGaugeWidth;
    public float dialFuelGaugeHeight;
    public float needleFuelGaugeWidth;
    public float needleFuelGaugeHeight;
    public Texture dialFuelTexture;
    public Vector2 needleCenterFuelGauge;
    public bool analogFuelGauge = false;
    public float fuelAnalogDepth;

    public Texture2D tireTexture;
    public Vector2 tirePos;
    public float tireSize;
    public float tireScreenWidth;
    public float tireScreenHeight;
    public int tireDepth;
    public bool tireGui = false;
    /// <summary>
    /// Stands outside every group and defaults to 0.
    /// </summary>
    public float proportionalSize = 0.0f;
}
