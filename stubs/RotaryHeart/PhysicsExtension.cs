// Stand-in for the physics-extension plug-in's namespace (not its code): the scripts only import
// it, so it holds one small type of its own, whether casts are drawn for debugging.
namespace RotaryHeart.Lib.PhysicsExtension
{
    public enum CastPreview { None, Editor, Game, Both }
}
