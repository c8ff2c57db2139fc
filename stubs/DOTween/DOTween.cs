// Plain stand-in for DOTween (DG.Tweening): not the library itself.
namespace DG.Tweening
{
    /// <summary>The game's files import DG.Tweening but call none of it; this class only makes the namespace exist.</summary>
    public static class DOTween { }
}
