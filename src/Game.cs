/*
 * Switches the screen between a control-scheme selection menu and the in-game menu and passes the
 * chosen scheme to the player. Each SetControl method goes through HideControlMenu, which also
 * shows the game menu and marks the game as playing, before it sets the scheme on the player. The
 * two stick schemes also turn on the on-screen joystick menu, with the left stick shown only for
 * dual stick. RestartGame reverses this: it hides the joysticks, resets the player, shows the
 * control menu and hides the game menu.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    public bool bGamePlaying;

    public GameObject controlMenu;
    public GameObject gameMenu;

    public GameObject joyStickMenu;
    public GameObject leftJoyStick;
    public GameObject leftJoyRing;
    

    public PlayerController player;


    private void Start()
    {
        Resolution res = Screen.currentResolution;
        Resolution nativeRes = new Resolution();
        nativeRes.width = (int)((float)res.width / 2.0);
        nativeRes.height = (int)((float)res.height / 2.0);
        
        // The joystick menu starts hidden because only the two stick schemes turn it on.
        this.joyStickMenu.SetActive(false);
    }

    public void RestartGame()
    {
        // Hidden on restart so the joysticks do not stay on screen if a non-stick scheme is picked
        // next.
        this.joyStickMenu.SetActive(false);
        this.bGamePlaying = false;
        this.player.Reset();
        this.ShowControlMenu();
        this.HideGameMenu();
    }

    private void Update()
    {
    }

    public void SetControlBasic()
    {
        this.HideControlMenu();
        this.player.SetControlScheme(ControlScheme.Basic);
    }

    public void SetControlComplex()
    {
        this.HideControlMenu();
        this.player.SetControlScheme(ControlScheme.ComplexBasic);
    }

    public void SetControlAdvanced()
    {
        this.HideControlMenu();
        this.player.SetControlScheme(ControlScheme.Advanced);
    }

    public void SetControlOneToOne()
    {
        this.HideControlMenu();
        this.player.SetControlScheme(ControlScheme.OneToOneRoll);
    }
    public void SetControlStarFox()
    {
        this.HideControlMenu();
        this.player.SetControlScheme(ControlScheme.StarFox);
    }
    public void SetControlSingleStick()
    {
        this.HideControlMenu();
        // Single stick uses only the right stick, so the left stick and its ring are turned off.
        this.joyStickMenu.SetActive(true);
        this.leftJoyStick.SetActive(false);
        this.leftJoyRing.SetActive(false);
        
        this.player.SetControlScheme(ControlScheme.SingleStick);
    }
    public void SetControlDualStick()
    {
        this.HideControlMenu();
        // The left stick and ring are turned back on because an earlier single-stick choice may
        // have disabled them.
        this.joyStickMenu.SetActive(true);
        this.leftJoyStick.SetActive(true);
        this.leftJoyRing.SetActive(true);
        
        this.player.SetControlScheme(ControlScheme.DualStick);

    }
    /// <summary>
    /// Every scheme choice goes through here, so picking any scheme also starts play.
    /// </summary>
    private void HideControlMenu()
    {
        this.controlMenu.SetActive(false);
        this.gameMenu.SetActive(true);
        this.bGamePlaying = true;
    }

    private void ShowControlMenu()
    {
        this.controlMenu.SetActive(true);
    }

    private void ShowGameMenu()
    {
        this.gameMenu.SetActive(true);
    }

    private void HideGameMenu()
    {
        this.gameMenu.SetActive(false);
    }
}
