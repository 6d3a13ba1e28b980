// The start: does the game's part and no more, running the static constructor of every
// [StaticConstructorOnStartup] class in the mod, then calling what the game calls on a few defs.
using System.Runtime.CompilerServices;
using RimWorld;
using UnityEngine;
using Verse;

namespace LGExtended.Example
{
    /// <summary>
    /// Drives the mod by hand outside the game. Start stands in for the game's startup, and Main
    /// prints one labelled line per result so each path can be checked by eye.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// RunClassConstructor runs a type's static constructor at most once per process, so
        /// calling Start again repeats nothing.
        /// </summary>
        public static void Start()
        {
            foreach (Type type in typeof(LGHairExtendedMod).Assembly.GetTypes())
            {
                // With inherit set to false, only the attribute written on the type itself counts,
                // not one on a base class.
                if (type.IsDefined(typeof(StaticConstructorOnStartup), false))
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }

        public static void Main()
        {
            Start();
            var hair = new LGHairExtended { texPath = "Hair/LGBob", drawData = new DrawData { scale = 1.2f } };
            hair.scaleData = new LGHairExtended.ScaleData { south = new Vector2(0.9f, 1.1f) };
            // Offsets are indexed by AsInt, and South is 2, so this fills the third of the four
            // slots.
            hair.drawData.offsets[Rot4.South.AsInt] = new Vector3(0f, 0f, 0.1f);
            var culture = new CultureDef { styleItemTags = new() { new StyleItemTagWeighted { Tag = "LGhair" } } };
            // The three pawns differ in where the LGhair tag comes from. byKind has it on its
            // kind, byCulture only through its faction's allowed culture, and neither has no tag
            // at all.
            var byKind = new Pawn { kindDef = new() { styleItemTags = culture.styleItemTags }, story = new() { hairDef = hair } };
            var byCulture = new Pawn { story = new(), Faction = new() { def = new() { allowedCultures = new() { culture } } } };
            var neither = new Pawn { story = new() };
            foreach (Pawn pawn in new[] { byKind, byCulture, neither })
                Console.WriteLine($"J2 wants LG hair: {PawnStyleItemChooser.WantsToUseStyle(pawn, hair)}");
            Graphic graphic = hair.GraphicFor(byKind, new Color());
            Console.WriteLine($"J3 graphic: {graphic.GetType().Name} {graphic.path} {graphic.shader.name} {graphic.drawSize}");
            var node = new LGPawnRenderNode_Hair(byKind, null, null);
            var parms = new PawnDrawParms { pawn = byKind, facing = Rot4.South };
            var worker = new PawnRenderNodeWorker();
            Console.WriteLine($"J4 offset: {worker.OffsetFor(node, parms, out _)}");
            Console.WriteLine($"J5 scale: {worker.ScaleFor(node, parms)}");
            Console.WriteLine($"J6 mesh size: {node.MeshSetFor(byKind).size}");
            Console.WriteLine($"J7 flat scale: {hair.ScaleForRot(Rot4.South)}");
        }
    }
}
