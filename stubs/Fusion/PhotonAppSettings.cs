// Stand-in for Photon Fusion's PhotonAppSettings (Fusion.Photon.Realtime): the global app settings; the runner reads FixedRegion when a session starts.
namespace Fusion.Photon.Realtime
{
    public class FusionAppSettings
    {
        public string FixedRegion;
    }

    public class PhotonAppSettings
    {
        private static PhotonAppSettings _global;
        public static PhotonAppSettings Global { get => _global ??= new PhotonAppSettings(); internal set => _global = value; }
        public FusionAppSettings AppSettings = new FusionAppSettings();
    }
}
