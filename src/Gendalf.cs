using UnityEngine;

/// <summary>
/// Marks the wizard, whom a rockfall stops; the component has no logic.
/// </summary>
public class Gendalf : MonoBehaviour
{
}
