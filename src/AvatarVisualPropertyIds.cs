/*
 * Maps shader property names to the integer IDs Unity uses for material and property-block calls,
 * and keeps two shader keyword strings alongside them. Each name is resolved once with
 * Shader.PropertyToID, so callers pass an int instead of a string on every call. Several fields
 * share a property name, so they hold equal IDs and point at the same shader slot.
 */
using UnityEngine;

/// <summary>
/// Every readonly ID below is set in the type's static initializer, which runs before the first
/// read of any non-const field. Reading the const keyword does not run it.
/// </summary>
public static class AvatarVisualPropertyIds
{
    // Global shader keywords
    [DoesNotRequireDomainReloadInit]
    public const string kKeywordPointLightIsLocal = "POINT_LIGHT_IS_LOCAL";

    // Global shader keywords dependent on global shader keywords:
    [DoesNotRequireDomainReloadInit]
    public static readonly string keywordPointLightPrivate = "PRIVATE_POINT_LIGHT";

    // "Local" v1 properties
    [DoesNotRequireDomainReloadInit]
    public static readonly int kUvColorsPropertyId = Shader.PropertyToID("_UVColors");
    /// <summary>
    /// Unity keeps each ID fixed for the rest of the session, so the cached values stay valid for
    /// every material that uses that name.
    /// </summary>
    [DoesNotRequireDomainReloadInit]
    public static readonly int uvRimLightColorsPropertyId = Shader.PropertyToID("_UVRimColors");
    [DoesNotRequireDomainReloadInit]
    public static readonly int colorPropertyId = Shader.PropertyToID("_Color");
    [DoesNotRequireDomainReloadInit]
    public static readonly int rimLightColorPropertyId = Shader.PropertyToID("_RimLightColor");
    [DoesNotRequireDomainReloadInit]
    public static readonly int rimLightEdgeStartPropertyId = Shader.PropertyToID("_RimLightEdgeStart");
    [DoesNotRequireDomainReloadInit]
    public static readonly int segmentToHighlightPropertyId = Shader.PropertyToID("_SegmentToHighlight");

    [DoesNotRequireDomainReloadInit]
    public static readonly int enableReflectionTexturePropertyId = Shader.PropertyToID("_EnableReflectionTexture");
    [DoesNotRequireDomainReloadInit]
    public static readonly int enableReflectionProbePropertyId = Shader.PropertyToID("_EnableReflectionProbe");

    [DoesNotRequireDomainReloadInit]
    public static readonly int hologramColorPropertyId = Shader.PropertyToID("_HologramColor");
    /// <summary>
    /// This resolves the same name as hologramColorPropertyId, so both fields hold one ID, and
    /// setting either one on a material writes the same property.
    /// </summary>
    [DoesNotRequireDomainReloadInit]
    public static readonly int haloHighlightColorPropertyId = Shader.PropertyToID("_HologramColor");
    /// <summary>
    /// This has the same name as colorPropertyId, so the halo base color and the general color
    /// share one shader property.
    /// </summary>
    [DoesNotRequireDomainReloadInit]
    public static readonly int haloBaseColorPropertyId = Shader.PropertyToID("_Color");
    [DoesNotRequireDomainReloadInit]
    public static readonly int hologramPhaseOffsetPropertyId = Shader.PropertyToID("_HologramPhaseOffset");
    [DoesNotRequireDomainReloadInit]
    public static readonly int hologramStripeSpeedPropertyId = Shader.PropertyToID("_HologramStripeSpeed");
    [DoesNotRequireDomainReloadInit]
    public static readonly int hologramFillPropertyId = Shader.PropertyToID("_HologramFill");
    [DoesNotRequireDomainReloadInit]
    public static readonly int holoMaterializePropertyId = Shader.PropertyToID("_HoloMaterialize");
    [DoesNotRequireDomainReloadInit]
    public static readonly int holoHaltScanPropertyId = Shader.PropertyToID("_HaltScan");

    [DoesNotRequireDomainReloadInit]
    public static readonly int nominalDiffuseLevelPropertyId = Shader.PropertyToID("_NominalDiffuseLevel");

    /// <summary>
    /// This shares its name, and so its ID, with nametagPrivatePointLightColor below.
    /// </summary>
    [DoesNotRequireDomainReloadInit]
    public static readonly int enviroPrivatePointLightColorPropertyId = Shader.PropertyToID("_PrivatePointLightColor");

    // Nametag-Points

    [DoesNotRequireDomainReloadInit]
    public static readonly int nametagPrivatePointLight = Shader.PropertyToID("_PrivatePointLight");
    [DoesNotRequireDomainReloadInit]
    public static readonly int nametagPrivatePointLightColor = Shader.PropertyToID("_PrivatePointLightColor");
    [DoesNotRequireDomainReloadInit]
    public static readonly int nametagPointLightPositionLocal = Shader.PropertyToID("_PointLightPositionLocal");
    [DoesNotRequireDomainReloadInit]
    public static readonly int nametagPrivatePointLightPosition = Shader.PropertyToID("_PrivatePointLightPosition");
    /// <summary>
    /// This has the same name and ID as enableReflectionProbePropertyId above.
    /// </summary>
    [DoesNotRequireDomainReloadInit]
    public static readonly int nametagEnableReflectionProbe = Shader.PropertyToID("_EnableReflectionProbe");
}
