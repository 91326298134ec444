/// <summary>
/// Modal opened through DisplayUI by Show. Its only handled button, "close", quits the application,
/// and context presses go to the same handler.
/// </summary>
public class ModalUnableToConnect : iManager
{
    public static void Show()
    {
        DisplayUI("ModalUnableToConnect", -9.6f, false);
    }

    public override void Init()
    {
        base.Init();
    }

    public override void ButtonPressed(iButton button)
    {
        switch (button._TYPE)
        {
            case "close":
                UnityEngine.Application.Quit();
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
