/*
 * Holds game parameters by key; ConfigManager stores strings or Vector3 values.
 */
using System.Collections.Generic;

public class GameConfig
{
    public Dictionary<string, object> Parameters = new Dictionary<string, object>();
}
