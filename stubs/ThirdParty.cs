// Stand-ins for third-party asset classes.
using UnityEngine;

// A character-controller asset's base class; AIBehaviour calls no member of it.
public class vObjectDamage : MonoBehaviour { }

// A minimap asset's component that shows an object's icon.
public class bl_MiniMapItem : MonoBehaviour {
    public bool Hidden;
    public void HideItem() => Hidden = true;
}
