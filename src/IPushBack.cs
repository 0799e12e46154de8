using UnityEngine;

/// <summary>
/// Implementers report which dpad direction, if any, applies to the given box.
/// </summary>
public interface IPushBack  {
    //param = current selected box
    //return 1 = NW / left
    //return 2 = NE / up
    //return 3 = SE / right
    //return 4 = SW / down
    //else -1 to signify no dpad, therefore all dpads
    int TryMoveBack(PusherBox box);
}
