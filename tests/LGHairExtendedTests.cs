/*
 * Tests the hair mod against the stub game. The static constructor starts the mod once and keeps
 * its console output. Helpers build pawns, factions and cultures, each tagged by one string. Each
 * fact drives a game method the mod patches or overrides (style choice, graphic, render offset and
 * scale, mesh) and compares the result. The stub worker gives zero offset and unit scale, and the
 * stub node gives a unit mesh, so any other value in these facts comes from the mod.
 */
using HarmonyLib;
using LGExtended;
using LGExtended.Example;
using RimWorld;
using UnityEngine;
using Verse;
using Xunit;

public class LGHairExtendedTests
{
    private static readonly string StartLog;

    // Starts the mod once, as the game does, and keeps what it logged.
    static LGHairExtendedTests()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Game.Start();
        StartLog = log.ToString();
    }

    private static Faction FactionOf(params CultureDef[] cultures) =>
        new Faction { def = new FactionDef { allowedCultures = cultures.ToList() } };

    private static CultureDef Culture(string tag) =>
        new CultureDef { styleItemTags = new() { new StyleItemTagWeighted { Tag = tag } } };

    /// <summary>
    /// A null kindTag gives the kind an empty tag list, not a null one, and every pawn built here
    /// has a story tracker.
    /// </summary>
    private static Pawn PawnWith(string kindTag = null, Faction faction = null, HairDef hair = null) => new Pawn
    {
        kindDef = new PawnKindDef { styleItemTags = kindTag == null ? new() : Culture(kindTag).styleItemTags },
        story = new Pawn_StoryTracker { hairDef = hair },
        Faction = faction,
    };

    private static bool WantsLG(Pawn pawn) => PawnStyleItemChooser.WantsToUseStyle(pawn, new LGHairExtended());

    /// <summary>
    /// Returns the worker's offset and scale as a pair. The default node is a plain hair node with
    /// null arguments.
    /// </summary>
    private static (Vector3, Vector3) Draw(HairDef hair, Rot4 facing, PawnRenderNode node = null)
    {
        node ??= new PawnRenderNode_Hair(null, null, null);
        var parms = new PawnDrawParms { pawn = PawnWith(hair: hair), facing = facing };
        var worker = new PawnRenderNodeWorker();
        return (worker.OffsetFor(node, parms, out _), worker.ScaleFor(node, parms));
    }

    private static GraphicMeshSet Mesh(HairDef hair) =>
        new LGPawnRenderNode_Hair(null, null, null).MeshSetFor(PawnWith(hair: hair));

    [Fact]
    public void StartAppliesEveryPatchAndLogs()
    {
        Assert.Contains("[LGHairExtended]", StartLog);
        var patched = Harmony.GetAllPatchedMethods().Where(m => Harmony.GetPatchInfo(m).Owners.Contains("com.lgextended.hairextended"));
        // Names are sorted before comparing, so the order Harmony lists them in does not matter,
        // but exactly these three methods must carry the id.
        Assert.Equal(new[] { "OffsetFor", "ScaleFor", "WantsToUseStyle" }, patched.Select(m => m.Name).Order());
    }

    [Fact]
    public void StyleChoiceNeedsTheLGhairTag()
    {
        Assert.True(WantsLG(PawnWith("LGhair")));
        Assert.False(WantsLG(PawnWith(faction: FactionOf(Culture("Tribal")))));
    }

    [Fact]
    public void StyleChoiceRules()
    {
        // A kind tag other than LGhair is expected to win over an LGhair culture on the faction.
        Assert.False(WantsLG(PawnWith("Tribal", FactionOf(Culture("LGhair")))));
        Pawn homed = PawnWith(faction: FactionOf(Culture("Tribal")));
        // LGhair sits only in the home faction's second culture, and the first culture has a null
        // tag list, so the check has to get past it.
        homed.HomeFaction = FactionOf(new CultureDef(), Culture("LGhair"));
        Assert.True(WantsLG(homed));
        Assert.False(WantsLG(PawnWith()));
        Assert.False(WantsLG(PawnWith(faction: FactionOf())));
        // A pawn with no story tracker is refused even with an LGhair kind.
        Assert.False(WantsLG(new Pawn { kindDef = PawnWith("LGhair").kindDef }));
        // Plain hair keeps the stub's answer, which is true whenever the pawn has a story tracker.
        Assert.True(PawnStyleItemChooser.WantsToUseStyle(PawnWith(), new HairDef()));
    }

    [Fact]
    public void GraphicForGivesMultiOfTexPathAtSizeOne()
    {
        Graphic graphic = new LGHairExtended { texPath = "Hair/LGBob" }.GraphicFor(null, new Color());
        Assert.Equal((typeof(Graphic_Multi), "Hair/LGBob", Vector2.one), (graphic.GetType(), graphic.path, graphic.drawSize));
        Assert.Same(ShaderDatabase.CutoutHair, graphic.shader);
    }

    [Fact]
    public void OverrideShaderOrNoGraphic()
    {
        var hair = new LGHairExtended { overrideShaderTypeDef = new ShaderTypeDef { Shader = new Shader() } };
        Assert.Same(hair.overrideShaderTypeDef.Shader, hair.GraphicFor(null, new Color()).shader);
        hair.noGraphic = true;
        hair.drawData = new DrawData();
        Assert.Null(hair.GraphicFor(null, new Color()));
        // With noGraphic set, both the graphic and the mesh are expected to be null, even though
        // drawData is present.
        Assert.Null(Mesh(hair));
    }

    [Fact]
    public void OffsetAddsDrawDataOffsetForFacing()
    {
        var hair = new LGHairExtended { drawData = new DrawData() };
        hair.drawData.offsets[Rot4.East.AsInt] = new Vector3(0.1f, 0f, 0.2f);
        Assert.Equal(new Vector3(0.1f, 0f, 0.2f), Draw(hair, Rot4.East).Item1);
        // West is slot 3, which stays at its default of zero.
        Assert.Equal(Vector3.zero, Draw(hair, Rot4.West).Item1);
    }

    [Fact]
    public void ScaleMultipliesByDrawDataAndFacingScale()
    {
        var south = new LGHairExtended.ScaleData { south = new Vector2(0.5f, 3f) };
        var hair = new LGHairExtended { drawData = new DrawData { scale = 2f }, scaleData = south };
        // Worked example: x is 2 × 0.5 = 1 and z is 2 × 3 = 6. The second component of the facing
        // scale goes to z, and y keeps the stub's 1.
        Assert.Equal(new Vector3(1f, 1f, 6f), Draw(hair, Rot4.South).Item2);
    }

    [Fact]
    public void RenderBranches()
    {
        // Other hair and other nodes are untouched.
        var hair = new LGHairExtended { drawData = new DrawData { scale = 2f, offsets = new[] { Vector3.one } } };
        Assert.Equal((Vector3.zero, Vector3.one), Draw(new HairDef(), Rot4.North));
        // The hair is an LG hair, but the node is not a hair node.
        Assert.Equal((Vector3.zero, Vector3.one), Draw(hair, Rot4.North, new PawnRenderNode(null, null, null)));
        Assert.Null(Mesh(new HairDef()));
        // Without drawData the offset is unchanged and only scaleData scales.
        hair = new LGHairExtended { scaleData = new LGHairExtended.ScaleData { north = new Vector2(2f, 3f) } };
        // North (2, 3) with no drawData scales to (2, 1, 3).
        Assert.Equal((Vector3.zero, new Vector3(2f, 1f, 3f)), Draw(hair, Rot4.North));
    }

    [Fact]
    public void CustomNodeMeshIsSizedByDrawDataScale()
    {
        var hair = new LGHairExtended { drawData = new DrawData { scale = 2f } };
        // The stub mesh is 1.5 per side, so a scale of 2 gives 3.
        Assert.Equal(new Vector2(3f, 3f), Mesh(hair).size);
        // On the LG node, drawData scale goes into the mesh, and the worker's scale is expected to
        // stay at one.
        Assert.Equal(Vector3.one, Draw(hair, Rot4.North, new LGPawnRenderNode_Hair(null, null, null)).Item2);
    }

    [Fact]
    public void ScaleForRotReadsTheFlatFieldForFacing()
    {
        var hair = new LGHairExtended { scaleWest = new Vector2(2f, 3f) };
        // North is never set, so it reads as (1, 1).
        Assert.Equal((new Vector2(2f, 3f), Vector2.one), (hair.ScaleForRot(Rot4.West), hair.ScaleForRot(Rot4.North)));
    }
}
