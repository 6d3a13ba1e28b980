/*
 * Sets up a hairstyle type with per-direction scaling and hooks it into how hair is chosen and
 * drawn. At startup the static constructor applies every Harmony patch in the assembly. One
 * postfix vetoes choosing an LGHairExtended style unless the character's kind, or else its
 * faction's cultures, carries the "LGhair" tag. Two render postfixes add drawData's offset to hair
 * nodes and multiply their scale by drawData's scale and the per-direction scale. A custom hair
 * node sizes its mesh from the same drawData scale instead.
 */
using System.Collections.Generic;
using RimWorld;
using UnityEngine;
using Verse;
using HarmonyLib;

namespace LGExtended
{
    [StaticConstructorOnStartup]
    public static class LGHairExtendedMod
    {
        static LGHairExtendedMod()
        {
            // PatchAll applies every HarmonyPatch-attributed class in this assembly, so both patch
            // classes below activate here.
            var harmony = new Harmony("com.lgextended.hairextended");
            harmony.PatchAll();
            Log.Message("[LGHairExtended] 초기화 완료");
        }
    }

    // Faction-based hairstyle restriction.
    // This patch ensures LGhair-only hair isn't assigned to non-LG factions.
    [HarmonyPatch(typeof(PawnStyleItemChooser), "WantsToUseStyle")]
    public static class LGHairStyleFilterPatch
    {
        private static void Postfix(Pawn pawn, StyleItemDef styleItemDef, ref bool __result)
        {
            // This only narrows an approved choice: a false result is never turned true, and
            // non-LG hair is left untouched.
            if (!__result || !(styleItemDef is LGHairExtended))
                return;

            bool hasTag = false;

            // Check kind override first
            List<StyleItemTagWeighted> kindTags = pawn.kindDef?.styleItemTags;
            // Any kind-level tags take precedence, and faction cultures are then never checked.
            // For example, kind tags of only "Tribal" reject LG hair even if the faction's culture
            // has "LGhair".
            if (!kindTags.NullOrEmpty())
            {
                foreach (var t in kindTags)
                    if (t.Tag == "LGhair") { hasTag = true; break; }
                if (!hasTag) __result = false;
                return;
            }

            // Check faction culture tags
            var faction = pawn.HomeFaction ?? pawn.Faction;
            var cultures = faction?.def?.allowedCultures;
            if (!cultures.NullOrEmpty())
            {
                foreach (var culture in cultures)
                {
                    if (culture?.styleItemTags == null) continue;
                    foreach (var t in culture.styleItemTags)
                        if (t.Tag == "LGhair") { hasTag = true; break; }
                    if (hasTag) break;
                }
                if (!hasTag) __result = false;
            }
            else
            {
                // With no faction or no allowed cultures, LG hair is always rejected.
                __result = false;
            }
        }
    }

    public class LGHairExtended : HairDef
    {
        public DrawData drawData;
        public ScaleData scaleData;

        // Scale values per rotation.
        public Vector2 scaleNorth = Vector2.one;
        public Vector2 scaleSouth = Vector2.one;
        public Vector2 scaleEast = Vector2.one;
        public Vector2 scaleWest = Vector2.one;

        /// <summary>
        /// Reads the flat scaleNorth/South/East/West fields and falls back to Vector2.one for any
        /// other rotation.
        /// </summary>
        public Vector2 ScaleForRot(Rot4 rotation)
        {
            if (rotation == Rot4.North) return scaleNorth;
            if (rotation == Rot4.South) return scaleSouth;
            if (rotation == Rot4.East) return scaleEast;
            if (rotation == Rot4.West) return scaleWest;
            return Vector2.one;
        }

        public override void PostLoad()
        {
            base.PostLoad();
        }

        public Vector2 GetScaleForRot(Rot4 rotation)
        {
            // Without scaleData, returning Vector2.one keeps the multiplication in
            // ScaleFor_Postfix neutral.
            if (scaleData == null) return Vector2.one;
            if (rotation == Rot4.North) return scaleData.north;
            if (rotation == Rot4.South) return scaleData.south;
            if (rotation == Rot4.East) return scaleData.east;
            if (rotation == Rot4.West) return scaleData.west;
            return Vector2.one;
        }

        public override Graphic GraphicFor(Pawn pawn, Color color)
        {
            // Returning null here makes the hairstyle draw nothing.
            if (noGraphic)
                return null;
            // Draw size is fixed at Vector2.one because sizing is applied later through ScaleFor
            // and MeshSetFor. An override shader replaces the default CutoutHair.
            return GraphicDatabase.Get<Graphic_Multi>(texPath, overrideShaderTypeDef?.Shader ?? ShaderDatabase.CutoutHair, Vector2.one, color);
        }

        // Per-rotation scale.
        public class ScaleData
        {
            public Vector2 north = Vector2.one;
            public Vector2 south = Vector2.one;
            public Vector2 east = Vector2.one;
            public Vector2 west = Vector2.one;
        }
    }

    [HarmonyPatch(typeof(PawnRenderNodeWorker))]
    public static class LGHairWorkerPatch
    {
        // Adds drawData's per-rotation offset to hair nodes.
        [HarmonyPatch("OffsetFor")]
        [HarmonyPostfix]
        private static void OffsetFor_Postfix(PawnRenderNode node, PawnDrawParms parms, ref Vector3 __result)
        {
            if (!(node is PawnRenderNode_Hair)) return;

            var itemDef = parms.pawn?.story?.hairDef as LGHairExtended;
            if (itemDef?.drawData == null) return;

            // The offset is added on top of the vanilla offset rather than replacing it.
            __result += itemDef.drawData.OffsetForRot(parms.facing);
        }

        // Multiplies the vanilla scale by drawData's scale, unless the custom node's mesh has it, and the
        // per-rotation scale.
        [HarmonyPatch("ScaleFor")]
        [HarmonyPostfix]
        private static void ScaleFor_Postfix(PawnRenderNode node, PawnDrawParms parms, ref Vector3 __result)
        {
            if (!(node is PawnRenderNode_Hair)) return;

            var itemDef = parms.pawn?.story?.hairDef as LGHairExtended;
            if (itemDef == null) return;

            if (itemDef.drawData != null && !(node is LGPawnRenderNode_Hair))
            {
                // Only x and z are scaled because hair is drawn in the x-z plane; y is left as is.
                float s = itemDef.drawData.ScaleFor(parms.pawn);
                __result.x *= s;
                __result.z *= s;
            }

            var rotScale = itemDef.GetScaleForRot(parms.facing);
            __result.x *= rotScale.x;
            // The per-direction Vector2's y scales the world z axis. For example, vanilla (1,1,1)
            // with drawData scale 1.2 and a south scale of (0.9,1.1) gives x=1.08 and z=1.32.
            __result.z *= rotScale.y;
        }
    }

    public class LGPawnRenderNode_Hair : PawnRenderNode_Hair
    {
        public LGPawnRenderNode_Hair(Pawn pawn, PawnRenderNodeProperties props, PawnRenderTree tree)
            : base(pawn, props, tree)
        {
        }

        public override GraphicMeshSet MeshSetFor(Pawn pawn)
        {
            var hairDef = pawn.story?.hairDef as LGHairExtended;
            // Returns no mesh for hair that is not LGHairExtended, as well as for hidden styles.
            if (hairDef == null || hairDef.noGraphic)
                return null;
            float s = hairDef.drawData?.ScaleFor(pawn) ?? 1f;
            return HumanlikeMeshPoolUtility.GetHumanlikeHairSetForPawn(pawn, s, s);
        }
    }
}
