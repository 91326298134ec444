/// <summary>
/// Shows a maintenance notice whose only handled button, "exit", quits the application. Show does
/// nothing once an instance has registered as ActiveInstance in Init. isReady is already true when
/// the object is created, so the guard in ButtonPressed never blocks here.
/// </summary>
public class ModalSystemMaintenance : iManager 
{
    public static ModalSystemMaintenance ActiveInstance;

    private bool isReady = true;

    public static void Show()
    {
        if(ActiveInstance != null)
        {
            return;
        }

        DisplayUI("ModalSystemMaintenance", -8.5f, true);
    }

    public override void Init()
    {
        base.Init();

        ActiveInstance = this;
        isReady = true;
    }

    public override void ButtonPressed(iButton button)
    {
        if(isReady == false)
        {
            return;
        }

        switch (button._TYPE) {
            case "exit":
                UnityEngine.Application.Quit();
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
