/*
 * Contract for components whose controls can be switched on or off.
 */
using UnityEngine;

public interface IControl {

    void EnableControls(bool cenable);
}
