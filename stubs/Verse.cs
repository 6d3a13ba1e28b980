// A stand-in for the game: the Verse types that the mod calls. Rendering is not rebuilt: graphics
// and meshes only hold the values they are made from.
using RimWorld;
using UnityEngine;

namespace Verse
{
    public class StaticConstructorOnStartup : Attribute { }

    public static class Log
    {
        /// <summary>
        /// Writes to the console, unlike the game's Log.Message, which writes to the game's log.
        /// </summary>
        public static void Message(string text) => Console.WriteLine(text);
    }

    public static class GenCollection
    {
        public static bool NullOrEmpty<T>(this List<T> list) => list == null || list.Count == 0;
    }

#pragma warning disable CS0660, CS0661
    public struct Rot4
    {
        public int AsInt;
        public static Rot4 North => new Rot4 { AsInt = 0 };
        public static Rot4 East => new Rot4 { AsInt = 1 };
        public static Rot4 South => new Rot4 { AsInt = 2 };
        public static Rot4 West => new Rot4 { AsInt = 3 };
        public static bool operator ==(Rot4 a, Rot4 b) => a.AsInt == b.AsInt;
        public static bool operator !=(Rot4 a, Rot4 b) => a.AsInt != b.AsInt;
    }

    public class Def
    {
        public virtual void PostLoad() { }
    }

    public class Pawn
    {
        public PawnKindDef kindDef;
        public Pawn_StoryTracker story;
        public Faction Faction, HomeFaction;
    }

    public class PawnKindDef : Def
    {
        public List<StyleItemTagWeighted> styleItemTags;
    }

    public class DrawData
    {
        public float scale = 1f;
        public Vector3[] offsets = new Vector3[4]; // north, east, south, west
        public Vector3 OffsetForRot(Rot4 rot) => offsets[rot.AsInt];
        public float ScaleFor(Pawn pawn) => scale;
    }

    public class ShaderTypeDef : Def
    {
        public Shader Shader;
    }

    public class Graphic
    {
        public string path;
        public Shader shader;
        public Vector2 drawSize;
        public Color color;
    }

    public class Graphic_Multi : Graphic { }

    public static class GraphicDatabase
    {
        /// <summary>
        /// Makes a new graphic on each call, unlike the game, which caches one per request.
        /// </summary>
        public static T Get<T>(string path, Shader shader, Vector2 drawSize, Color color) where T : Graphic, new() =>
            new T { path = path, shader = shader, drawSize = drawSize, color = color };
    }

    public static class ShaderDatabase
    {
        public static readonly Shader CutoutHair = new Shader { name = "CutoutHair" };
    }

    public class GraphicMeshSet
    {
        public Vector2 size;
    }

    public static class HumanlikeMeshPoolUtility
    {
        // A humanlike hair mesh is 1.5 cells wide and high before the factors.
        public static GraphicMeshSet GetHumanlikeHairSetForPawn(Pawn pawn, float wFactor, float hFactor) =>
            new GraphicMeshSet { size = new Vector2(1.5f * wFactor, 1.5f * hFactor) };
    }

    public class PawnRenderNodeProperties { }

    public class PawnRenderTree { }

    public struct PawnDrawParms
    {
        public Pawn pawn;
        public Rot4 facing;
    }

    public class PawnRenderNode
    {
        public PawnRenderNode(Pawn pawn, PawnRenderNodeProperties props, PawnRenderTree tree) { }

        public virtual GraphicMeshSet MeshSetFor(Pawn pawn) => new GraphicMeshSet { size = Vector2.one };
    }

    public class PawnRenderNode_Hair : PawnRenderNode
    {
        public PawnRenderNode_Hair(Pawn pawn, PawnRenderNodeProperties props, PawnRenderTree tree)
            : base(pawn, props, tree) { }
    }

    public class PawnRenderNodeWorker
    {
        /// <summary>
        /// Gives a zero offset and pivot, and below a unit scale, for any node, unlike the game,
        /// which computes them from the node's properties.
        /// </summary>
        public virtual Vector3 OffsetFor(PawnRenderNode node, PawnDrawParms parms, out Vector3 pivot)
        {
            pivot = Vector3.zero;
            return Vector3.zero;
        }

        public virtual Vector3 ScaleFor(PawnRenderNode node, PawnDrawParms parms) => Vector3.one;
    }
}
