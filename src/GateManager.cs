using System;

public class GateManagerHelper
{
}

/// <summary>
/// The gate the player stands at: the keys collected and the gate levels played to open it.
/// </summary>
public class GateManager
{
    public static GateManager Instance { get; private set; }

    public static GateManager CreateInstance(GateManagerHelper helper)
    {
        return Instance = new GateManager();
    }

    public bool PlayerOnGate { get { throw new NotImplementedException(); } }

    public bool CurrentGateComplete { get { throw new NotImplementedException(); } }

    public LevelProxy CurrentGateLevel { get { throw new NotImplementedException(); } }

    public LevelProxy GetCurrentGate()
    {
        throw new NotImplementedException();
    }

    public bool IsUserAlreadyAGateKeyGiver(string facebookId)
    {
        throw new NotImplementedException();
    }

    public void AddKey()
    {
        throw new NotImplementedException();
    }

    public void ResetTimer()
    {
        throw new NotImplementedException();
    }

    public void UpdateGate()
    {
        throw new NotImplementedException();
    }
}
