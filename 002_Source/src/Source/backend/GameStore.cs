/// <summary>
/// Product restore call that does nothing when invoked.
/// </summary>
public class TransactionManager
{
	public static void restoreAllProducts() {}

}
