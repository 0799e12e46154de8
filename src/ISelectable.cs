/*
 * Declares callbacks an object receives when selected or deselected.
 */
using UnityEngine;

public interface ISelectable 
{ 
    void OnSelect();
    void OnDeselect();

 }
