/*
 * State that GameMachine registers for play; it adds nothing beyond GameState.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamingState : GameState
{
    public GamingState(GameMachine machine) : base(machine)
    {
    }
}
