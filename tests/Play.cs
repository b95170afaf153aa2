using UnityEngine;
using Xunit;

// The assets' static instances, Cursor, Mouse and Time are shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Builds the example's scene and runs its commands.
    public static Scene Start(params string[] commands)
    {
        return Scene.Build().Then(commands);
    }

    public static Scene Then(this Scene scene, params string[] commands)
    {
        foreach (string command in commands)
        {
            scene.Run(command);
        }
        return scene;
    }

    // How far the player moves over the frames.
    public static Vector3 Step(this Scene scene, int frames)
    {
        Vector3 before = scene.Player.transform.position;
        scene.Run("wait " + frames);
        return scene.Player.transform.position - before;
    }
}
