using UnityEngine;
using Xunit;

public class MenuTests
{
    static UIManager Menu()
    {
        Scene.Fresh();
        Scene.Basics();
        GameObject canvas = GameObject.Find("Canvas") ?? Scene.Ui("Canvas");
        UIManager ui = Scene.Obj("UIManager").With<UIManager>();
        foreach (var f in typeof(UIManager).GetFields())
            if (f.FieldType == typeof(GAui))
            {
                GameObject board = Scene.Ui(f.Name, canvas.transform);
                Scene.Ui("Off", board.transform);
                f.SetValue(ui, board.AddComponent<GAui>());
            }
        ui.backgroundMusic = Resources.Load<AudioClip>("Audio/menu");
        ui.quitButton = Scene.Ui("quitButton", canvas.transform);
        Scene.Activate();
        Scene.Step();
        return ui;
    }

    [Fact]
    public void PlayWithoutSavedPlayerShowsCharacterSelection()
    {
        UIManager ui = Menu();
        ui.StartGame();
        Scene.Run(2);
        Scene.NoErrors();
        Assert.True(ui.titleSelection.gameObject.activeSelf);
        Assert.False(ui.mainMenuScreen.gameObject.activeSelf);
        Assert.True(SaveProgress.AlreadyPlayed);
    }
}
