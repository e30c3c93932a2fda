/*
 * Provides an in-game cheat console. Pressing Return or keypad Enter toggles a text field and
 * submits whatever it held. The text is upper-cased and looked up in a table built in Start, from
 * public methods of this class marked with CheatAttribute. A match is invoked on this component
 * and anything else is logged as unrecognized.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PL;

public class CheatCodeStrRecognizer : MonoBehaviour
{ 
    /// <summary>
    /// Marks a method as a cheat, with _code as the exact lookup key. The marked method must be
    /// public and take no parameters to be found and invoked.
    /// </summary>
    public class CheatAttribute : System.Attribute
    {
        public string _code;
        public CheatAttribute(string code)
        {
            _code = code;
        }
    }

    private bool mIsOpen;
    private Prolog logger;
    /// <summary>
    /// Maps each attribute code, as written, to its method. It is filled once in Start.
    /// </summary>
    private Dictionary<string, MethodInfo> cheats = new Dictionary<string,MethodInfo>();
    /// <summary>
    /// Holds the text field contents and is cleared after every Return press.
    /// </summary>
    private string mMatched = string.Empty;
    
    private void OnGUI()
    {
        bool shouldBeginTextField = false;

        if (Event.current.type == EventType.keyDown
            && (Event.current.keyCode == KeyCode.Return || Event.current.keyCode == KeyCode.KeypadEnter))
        {
            shouldBeginTextField = true;

            // The toggle and the submit both run on every press. Closing the field submits what
            // was typed, and opening it submits the empty text left by the previous press.
            mIsOpen = !mIsOpen;
            Enter();

            mMatched = string.Empty;
        }

        if (mIsOpen)
        {
            GUI.SetNextControlName("inputField");
			mMatched = GUI.TextField(new Rect(16 + 68, 8, 300, 24), mMatched);
            
            // Focus is requested only on the press that opened the field, so typing goes straight
            // into it without a click.
            if (shouldBeginTextField)
            {
                GUI.FocusControl("inputField");
            }
        }
    }

    private void Enter()
    {
        // Input is matched case-insensitively only because it is upper-cased here. An attribute
        // code containing lower-case letters can never match.
        string passed = mMatched.ToUpperInvariant();

        MethodInfo methodToExecute;
        if (cheats.TryGetValue(passed, out methodToExecute))
        {
            logger.Debug("Code " + passed + " entered, activating!");
            // Passes no arguments, so a marked method with parameters makes Invoke throw.
            methodToExecute.Invoke(this, null);
        }
        else
        {
            logger.Debug("Unrecognized code " + passed);
        }
    }

    void Start()
    {
        logger = Prolog.AttachLogger(gameObject);

        // GetMethods without binding flags returns public methods only, so private methods
        // carrying the attribute are never registered.
        MethodInfo[] methods = typeof(CheatCodeStrRecognizer).GetMethods();


        foreach(MethodInfo method in methods)
        {
            var attrs = method.GetCustomAttributes(typeof(CheatAttribute), false);
            CheatAttribute a = attrs.FirstOrDefault() as CheatAttribute;
            if (a != null)
            {
                // Dictionary.Add throws on a repeated key, so two methods sharing a code make
                // Start fail at that point.
                cheats.Add(a._code, method);
            }
        }

    }

    #region "Cheats"

    /// <summary>
    /// The cheats below cast PlayerManager.Instance to RtsPlayerManager. This one adds 250 flesh.
    /// </summary>
    [CheatAttribute("DESTRUCTION WILL FOLLOW")]
    public void Add250Chaos()
    { RtsPlayerManager pm = PlayerManager.Instance as RtsPlayerManager;
        
        pm.addFlesh(250);
    }
    
    [CheatAttribute("CHAOS RAINS")]
    public void FillChaos()
    {
        RtsPlayerManager pm = PlayerManager.Instance as RtsPlayerManager;
        // Sets flesh to its maximum.
        pm.setFlesh(pm.getMaxFlesh());
    }
    
    [CheatAttribute("THERE IS NO GOAT LEVEL")]
    public void Victory()
    {
        RtsPlayerManager pm = PlayerManager.Instance as RtsPlayerManager;

        // Ends the mission, passing true.
        pm.EndMission(true);
    }

    [CheatAttribute("TAKE A LOD OFF")]
    public void ToggleBestLod()
    {
        // Flips the static SimpleLOD.BestOnly flag.
        SimpleLOD.BestOnly = !SimpleLOD.BestOnly;
    }

    [CheatAttribute("SEND MORE COPS")]
    public void TogglePlaceUnitMenu()
    {
        RtsPlayerManager rpm = (PlayerManager.Instance as RtsPlayerManager);
        GameObject menu = rpm.placeUnitMenu;

        if(menu != null)
        {
            // Flips the place-unit menu's active state, and does nothing when no menu is linked.
            menu.SetActive(!menu.activeSelf);
        }
    }
    #endregion

}
