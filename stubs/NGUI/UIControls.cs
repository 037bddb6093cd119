// Stand-in for NGUI's UIInput, UIKeyBinding and UIPlaySound (Unity plug-in, not in the repo): a selected input takes
// the typed text into its label, a key binding presses and clicks its object, a sound component plays nothing.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput selection;

    public UILabel label;
    public int characterLimit;
    [SerializeField] string mValue = "";

    static UIInput()
    {
        Engine.ResetStatics += () => selection = null;
    }

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (characterLimit > 0 && mValue.Length > characterLimit) mValue = mValue.Substring(0, characterLimit);
            if (label != null) label.text = mValue;
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) { if (enabled) selection = this; }
            else if (selection == this) selection = null;
        }
    }

    void Awake()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
    }

    void OnDisable() { isSelected = false; }

    // Typed characters go into the value; backspace deletes, return ends the input.
    void Update()
    {
        if (!isSelected) return;
        string typed = Input.inputString;
        if (string.IsNullOrEmpty(typed)) return;
        string v = mValue;
        foreach (char c in typed)
        {
            if (c == '\b') { if (v.Length > 0) v = v.Substring(0, v.Length - 1); }
            else if (c == '\n' || c == '\r') { isSelected = false; break; }
            else if (!char.IsControl(c)) v += c;
        }
        value = v;
    }
}

public class UIKeyBinding : MonoBehaviour
{
    public KeyCode keyCode = KeyCode.None;

    // Key down presses the object, key up releases and clicks it, unless text is being typed into an input.
    void Update()
    {
        if (keyCode == KeyCode.None || UIInput.selection != null) return;
        if (Input.GetKeyDown(keyCode)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        if (Input.GetKeyUp(keyCode))
        {
            SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIPlaySound : MonoBehaviour
{
    public void Play() { }
}
