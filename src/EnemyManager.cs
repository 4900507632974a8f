using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's enemies are its children. SendType says how enemies are sent at the player;
/// SendEnemiesToStart returns each to where it started.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    public enum SendingType { NONE, ALL }

    public SendingType SendType = SendingType.ALL;

    private static EnemyManager _instance;
    private readonly Dictionary<Transform, Vector3> _startPositions = new Dictionary<Transform, Vector3>();

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        foreach (Transform enemy in transform)
        {
            _startPositions[enemy] = enemy.position;
        }
    }

    public static EnemyManager GetInstance()
    {
        return _instance;
    }

    public void SendEnemiesToStart()
    {
        foreach (KeyValuePair<Transform, Vector3> enemy in _startPositions)
        {
            if (enemy.Key != null)
            {
                enemy.Key.position = enemy.Value;
            }
        }
    }
}
