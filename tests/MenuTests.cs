/*
 * Checks the menu buttons: Play opens Hospital, Credits opens Credits and Back returns to Menu,
 * and Quit makes Host.Run return false.
 */
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    [Fact]
    public void MenuButtonsOpenTheScenesAndQuitEndsTheProgram()
    {
        Host.Start();
        Assert.True(Host.Run("press Play"));
        Assert.Equal("Hospital", Engine.sceneName);

        // Host.Start again returns to the menu before Credits is pressed.
        Host.Start();
        Host.Run("press Credits");
        Assert.Equal("Credits", Engine.sceneName);
        Host.Run("press Back");
        Assert.Equal("Menu", Engine.sceneName);

        Assert.False(Host.Run("press Quit"));
    }
}
