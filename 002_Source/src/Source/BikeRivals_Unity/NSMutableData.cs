public class NSMutableData
{
}

enum NSDataWriting
{
	NSDataWritingAtomic,
}
