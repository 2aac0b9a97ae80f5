/// <summary>
/// Types with no state or behaviour; ConditionManager's load and update calls do nothing.
/// </summary>
public class ConditionComposed
{
}

public class ConditionManager
{
	public void loadData() {}
	public void update(float dt) {}
}

public class LevelFriend : CCNode
{
}

public class BikeRivalsRequestHandler
{
}

public class RequestsPopup : CCNode
{
}
