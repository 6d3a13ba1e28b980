// A stand-in for the game: the RimWorld types and members that the mod calls.
using System.Runtime.CompilerServices;
using UnityEngine;
using Verse;

namespace RimWorld
{
    public class StyleItemTagWeighted
    {
        public string Tag { get; set; }
    }

    public class CultureDef : Def
    {
        public List<StyleItemTagWeighted> styleItemTags;
    }

    public class FactionDef : Def
    {
        public List<CultureDef> allowedCultures;
    }

    public class Faction
    {
        public FactionDef def;
    }

    public class Pawn_StoryTracker
    {
        public HairDef hairDef;
    }

    public class StyleItemDef : Def
    {
        public bool noGraphic;
        public string texPath;
        public ShaderTypeDef overrideShaderTypeDef;

        public virtual Graphic GraphicFor(Pawn pawn, Color color) =>
            noGraphic ? null : GraphicDatabase.Get<Graphic_Multi>(texPath, ShaderDatabase.CutoutHair, Vector2.one, color);
    }

    public class HairDef : StyleItemDef { }

    public static class PawnStyleItemChooser
    {
        // A pawn without a story tracker has no looks to choose, so it wants no style.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WantsToUseStyle(Pawn pawn, StyleItemDef styleItemDef) => pawn.story != null;
    }
}
