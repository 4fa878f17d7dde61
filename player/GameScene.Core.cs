// The game scene's core: managers, camera, GUI handler, panels and popup, and the menus (issue 7).
using UnityEngine;

public static partial class GameScene
{
    static void BuildCore()
    {
    }

    static void BuildMenus()
    {
    }
}
