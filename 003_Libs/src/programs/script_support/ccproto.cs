/// <summary>
/// The blend function is reachable through setBlendFunc, the BlendFunc property and blendFunc().
/// </summary>
public interface CCBlendProtocol {
	void setBlendFunc (ccBlendFunc blendFunc);
	ccBlendFunc BlendFunc { get; set; }		
	//same as getter, dont overload
	ccBlendFunc blendFunc();
}
