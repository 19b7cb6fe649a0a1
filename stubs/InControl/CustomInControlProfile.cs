// Stand-in for InControl's custom profile entry: a device profile class by name, switched on or off, optionally
// for the editor only.
using System;

[Serializable]
public class CustomInControlProfile
{
    public bool enabled;
    public bool editorOnly;
    public string profileClassName;
}
