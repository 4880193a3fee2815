/*
 * Train console pages net, chat, code and map, with None last at value four.
 */
using UnityEngine;

public enum TrainConsolePage
{
    Net,
    Chat,
    Code,
    Map,
    None
}
