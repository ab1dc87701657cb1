/*
 * Prints the start of a file as hexadecimal bytes, twenty per output line, stopping after a set
 * number of newline bytes. The constructor sizes the buffer, and run reads, prints and returns 1
 * on an I/O error.
 */
using System;
using System.IO;

namespace Syvolor
{

class Represented_in_hexadecimal
{
	const int COLUMN_COUNT = 20;
	const int ERROR_CODE = 1;
	// One byte as hexadecimal takes three places in output.
	const int FIELD_SIZE = 3;
	const string EMPTY = "";

	byte[] buffer;
	int bufferSize;
	int limit;
	/// <summary>
	/// Never reset in run, so a second call keeps counting from the first.
	/// </summary>
	int lineCount;
	int size;
	string fileName;

	public int run()
	{
		byte b;
		int returnValue = 0;
		int bufferIndex = 0;
		try
		{
			Stream input = File.OpenRead(fileName);
			// Only one Read is made, so at most bufferSize bytes are ever shown.
			size = input.Read(buffer, 0, bufferSize);
			while (bufferIndex < size)
			{
				for (int columns = 0; columns < COLUMN_COUNT; columns++)
				{
					b = buffer[bufferIndex++];
					Console.Write("{0:X2} ", b);
					if (0x0A == b)
					{
						lineCount++;
						if (lineCount >= limit)
						{
							// Setting the index to size ends both loops, after this newline byte
							// has been printed.
							bufferIndex = size;
						}
					}
					if (bufferIndex >= size)
					{
						break;
					}
				}
				Console.WriteLine(EMPTY);
			}
			input.Close();
		}
		catch (IOException e)
		{
			Console.Error.WriteLine(fileName);
			Error.handler(e.ToString());
			returnValue = ERROR_CODE;
		}
		return(returnValue);
	}

	public Represented_in_hexadecimal(string f, int b, int l)
	{
		fileName = f;
		limit = l;
		bufferSize = b;
		buffer = new byte[bufferSize];
	}
}

}
