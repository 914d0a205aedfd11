using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    // Scene 2: the loading screen that opens the level LoadingScreen.levelIndex names.
    public static class LoadingScene
    {
        public static void Build()
        {
            var loading = Add<LoadingScreen>("LoadingScreen");
            loading.loadingAmount = Label("LoadingAmount", loading.transform, "Loading...");
            loading.loadingDisplay = Add<Image>("LoadingDisplay", loading.transform);
        }
    }
}
