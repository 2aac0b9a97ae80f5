/// <summary>
/// Extends the label contract with a setter that takes a single character.
/// </summary>
public interface CCLabelProtocol_optional : CCLabelProtocol {	
	void setCString(char label);
}
