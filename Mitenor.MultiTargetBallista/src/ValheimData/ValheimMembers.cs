/*
 * Looks up private fields and methods of game types once, through HarmonyLib's AccessTools, when
 * the class is first used, and keeps them as static handles. Turret upkeep reads the target list
 * and target flag through them, and target writing invokes ReadTargets and reads the target text.
 */
using System.Reflection;
using HarmonyLib;

namespace Mitenor.MultiTargetBallista.ValheimData
{
    /// <summary>
    /// Reflection handles to non-public game members. Any of them is null if the member cannot be
    /// found, so every caller checks for null before use.
    /// </summary>
    internal static class ValheimMembers
    {
        internal static readonly FieldInfo PlaceRayMask = AccessTools.Field(typeof(Player), "m_placeRayMask");
        internal static readonly FieldInfo Eye = AccessTools.Field(typeof(Character), "m_eye");
        internal static readonly FieldInfo AllAreas = AccessTools.Field(typeof(PrivateArea), "m_allAreas");
        internal static readonly FieldInfo Support = AccessTools.Field(typeof(WearNTear), "m_support");
        /// <summary>
        /// Read with an as-cast to List&lt;Character&gt;, so a null result is treated the same as
        /// an empty list.
        /// </summary>
        internal static readonly FieldInfo TargetCharacters = AccessTools.Field(typeof(Turret), "m_targetCharacters");
        /// <summary>
        /// HoverLine adds the target text only when this value reads as a non-empty string.
        /// </summary>
        internal static readonly FieldInfo TargetsText = AccessTools.Field(typeof(Turret), "m_targetsText");
        /// <summary>
        /// The value is unboxed with a direct (bool) cast.
        /// </summary>
        internal static readonly FieldInfo HaveTarget = AccessTools.Field(typeof(Turret), "m_haveTarget");

        /// <summary>
        /// Invoked with a null argument array after each ZDO target update.
        /// </summary>
        internal static readonly MethodInfo ReadTargets = AccessTools.Method(typeof(Turret), "ReadTargets");
        internal static readonly MethodInfo GetMaxSupport = AccessTools.Method(typeof(WearNTear), "GetMaxSupport");
        internal static readonly MethodInfo CheckAccess = AccessTools.Method(typeof(Container), "CheckAccess");
        internal static readonly MethodInfo AreaEnabled = AccessTools.Method(typeof(PrivateArea), "IsEnabled");
        internal static readonly MethodInfo AreaInside = AccessTools.Method(typeof(PrivateArea), "IsInside");
    }
}
