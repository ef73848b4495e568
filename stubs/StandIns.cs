// Clears the static state of the stand-ins outside the engine (called by Host.Reset).
namespace UnityEngine
{
    internal static class StandIns
    {
        internal static void Reset()
        {
            global::LeanTween.Reset();
            Lean.Pool.LeanPool.Reset();
            Lean.Localization.LeanLocalization.Reset();
            global::AwaitExtensions.Reset();
            Advertisements.Advertisement.Reset();
            DigitalRuby.SoundManagerNamespace.SoundManager.Reset();
            UI.Extensions.VRInputModule.Reset();
            Assets.Scripts.InternetConnection.Reset();
            GameSparks.Core.Server.Reset();
            Facebook.Unity.FB.Reset();
            Facebook.Unity.Example.LogView.Reset();
            GameSparks.Unity.GameSparksSettings.Reset();
        }
    }
}
