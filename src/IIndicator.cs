/*
 * Contract for components that show a count against a maximum.
 */
using UnityEngine;

public interface IIndicator {

    void updateState(int c, int cmax);
    void updateState(int c, int cmax, bool enable);
}
