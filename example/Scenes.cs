using UnityEngine;

namespace Example
{
    // The build settings' scene list: index, name and the builder that lays each scene out.
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene(0, "Boot", BootScene.Build);
            Host.RegisterScene(1, "Menu", MenuScene.Build);
            Host.RegisterScene(2, "Loading", LoadingScene.Build);
            Host.RegisterScene(3, "Space_Fighter", FighterScene.Build);
            Host.RegisterScene(4, "SkyBridgeBonus", SkyBridgeScene.Build);
            Host.RegisterScene(5, "World1", WorldScenes.Build5);
            Host.RegisterScene(6, "World2", WorldScenes.Build6);
            Host.RegisterScene(7, "World3", WorldScenes.Build7);
            Host.RegisterScene(8, "World4", WorldScenes.Build8);
        }
    }
}
