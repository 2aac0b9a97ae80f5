/// <summary>
/// Growable byte buffer: data() starts empty, and appendData copies both buffers into a new array,
/// for example 3 + 2 bytes into 5. writeToFile writes every byte and does not consult the writing
/// option. On an exception it returns false, with an NSError whose domain is the exception message.
/// </summary>
public class NSMutableData : NSData
{
	public static NSMutableData data()
	{
		return (NSMutableData)new NSMutableData().initWithBytesNoCopy(new byte[0], 0);
	}

	public void appendData(NSData other)
	{
		byte[] joined = new byte[_bytes.Length + other.Length];
		_bytes.CopyTo(joined, 0);
		other.Bytes.CopyTo(joined, _bytes.Length);
		_bytes = joined;
	}

	internal bool writeToFile(string path, NSDataWriting options, ref NSError error)
	{
		try {
			System.IO.File.WriteAllBytes(path, _bytes);
			return true;
		} catch (System.Exception e) {
			error = NSError.errorWithDomain(e.Message, 0, null);
			return false;
		}
	}
}

enum NSDataWriting
{
	NSDataWritingAtomic,
}
