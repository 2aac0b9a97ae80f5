/// <summary>
/// Names -1 as the invalid node tag constant.
/// </summary>
public enum CCNode_enum0
{
	kCCNodeTagInvalid = -1
}
