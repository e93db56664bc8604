/*
 * A buff that supplies a Unity GameObject to show itself.
 */
using UnityEngine;

public interface iDrawableBuff
{
    GameObject OnDrawBuff();
}
