/*
 * Rewrites a file so that each fullLevel-th line feed becomes a single LF or CR LF, with the
 * unnecessary bytes just before it dropped. The result goes to binary.tmp and is then copied to
 * the output name. The constructor sizes the buffers from the file length. insertCRLF or insertLF
 * then makes one pass through a queue of unnecessary + 1 bytes that delays each byte, so the bytes
 * just before an end can still be discarded. Last, renameBinaryFile copies the temporary file and
 * deletes it unless told to keep it.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Caltetia {
  class  RemoveFromLine {

    private const string EMPTY = "";
    private const string TEMPORARY_BINARY = "binary.tmp";
    private const string CRLF = "\r\n";

    private const int ERROR_CODE = 1;
    private const int FILE_ERROR_CODE = -2;
    private const int LF_SIZE = 1;
    private const int BLOCK_SIZE = 2560;

    private const long FILE_ERROR = -1;

    private const byte BELL = 0x07;

    private const string LF = "\n";
    
    private const int FULL_LEVEL = 1;

    //  ----------------------------------

    private byte ring_peek;

    private byte [] buffer;

    private byte [] combo;

    private int bufferSize;

    private int fullLevel;

    private int ring_count;
    private int ring_empty;

    private int unnecessary;

    private long file_size;

    private string fileName;

    private Queue<byte> ring = new Queue<byte>();

    /// <summary>
    /// Bell bytes fill the ring as empty slots. Each slide pushes one out, and ring_empty counts
    /// those left, so a 0x07 in the input is kept.
    /// </summary>
    private bool ringBeginsWithBell() {
      bool b = false;

      ring_peek = ring.Peek();

      if (ring_empty > 0) {
        ring_empty--;
      }
      // ring_empty is decremented before the test, so after a reset the first unnecessary calls
      // return true; with unnecessary 1 the first byte is held back and comes out at the second
      // call.
      if (ring_empty > 0) {
        b = true;
      }
      return b;
    }

    /// <summary>
    /// Copies binary.tmp to name rather than renaming it; returns 0, or -2 after logging a failure,
    /// which Program passes to Environment.Exit.
    /// </summary>
    public int renameBinaryFile( string name, bool no_removing) {
      int e = 0;

      // Replaces the buffer sized in the constructor, so this must run after insertCRLF or
      // insertLF.
      buffer = new byte[BLOCK_SIZE];

      try {
        // OpenWrite does not truncate, so the old file is removed first to keep a longer earlier
        // output from leaving its tail behind; deleting a missing file does not throw.
        File.Delete(name);

        Stream input = File.OpenRead( TEMPORARY_BINARY );
        Stream output = File.OpenWrite( name );

        int bytesRead;
        while ( (bytesRead = input.Read(buffer, 0, BLOCK_SIZE)) > 0 ) {
          output.Write(buffer, 0, bytesRead);
	}
        output.Close();
        input.Close();

        if ( !no_removing ) {
          File.Delete( TEMPORARY_BINARY );
        }
      }
      catch ( IOException e1 ) {
        Error.handler( e1.ToString() );
        e = FILE_ERROR_CODE;
      }
      catch ( Exception e2 ) {
        Error.handler( e2.ToString() );
        e = FILE_ERROR_CODE;
      }

      return e;
    }

    private void prepareRing() {
      ring.Clear();
      ring_empty = ring_count;

      for (int i = 0; i < ring_count; i++) {
        ring.Enqueue(BELL);
      }
    }
    
    private long fileSize() {

      long l = FILE_ERROR;

      try {
        
        FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        if (file.CanSeek) {
          l = file.Length;
        }
        else {
          Error.handler("stream.CanSeek error: false");
        }
        file.Close();
      }
      catch (IOException e) {
        Error.handler( e.ToString() );
      }
      catch (Exception e) {
        Error.handler( e.ToString() );
      }
      
      return l;
    }

    public RemoveFromLine( string f, int b, int l, int u) {
      bufferSize = b;
      fileName = f;
      fullLevel = l;
      unnecessary = u;
      file_size = fileSize();
	
      if (file_size == FILE_ERROR) {
        Error.handler("file_size == FILE_ERROR");
        return;
      }
      
      int size = (int) file_size;
      // Never larger than the file; an empty file gives zero-length buffers and an empty
      // binary.tmp.
      if ( bufferSize > size ) {
        bufferSize = size;
      }
      
      buffer = new byte[ bufferSize ];
      // A line feed may come out as CR LF, two bytes for one.
      combo = new byte[ bufferSize * 2 ];
    }

    public bool insertCRLF() {
      bool lineEnd = false;
      byte current;
      int count = 0;
      int combo_index = 0;

      try {

	File.Delete(TEMPORARY_BINARY);
        using Stream writeStream = File.OpenWrite( TEMPORARY_BINARY );

        using Stream readStream = File.OpenRead( fileName );

        ring_count = unnecessary + 1;
        prepareRing();

        // A single Read fills the buffer and the loop covers bufferSize bytes, so input beyond
        // bufferSize is not processed.
        readStream.Read( buffer, 0, bufferSize );
        for (int index = 0; index < bufferSize; index++) {
	  current = buffer[ index ];

	  if (current == 0x0A) {
	    // count is reset only when an end is written, so with fullLevel 2 the first line feed
	    // passes through the ring as data and the second, even with text between, ends the line.
	    count++;

	    if ( fullLevel <= count ) {
	      lineEnd = true;
            }
	  }

          // Trace with unnecessary 1: for "abc\n", a is held back, a is written at b and b at c,
          // then the line feed discards c and writes the ending, giving "ab" plus the ending.
          ring.Dequeue();
          ring.Enqueue(current);

          // Bytes still in the ring, including the line feed itself, are discarded and replaced by
          // CR LF; at most one byte is written per input byte or two per end, which combo holds.
          if (lineEnd) {
            combo[ combo_index++ ] = 0x0D;
            combo[ combo_index++ ] = 0x0A;

            prepareRing();

            count = 0;
            lineEnd = false;
          }

          else if ( !ringBeginsWithBell() ) {
            combo[ combo_index++ ] = ring_peek;
	  }
        }

        // Bytes still in the ring after the last end, up to unnecessary of them, are not written,
        // so a last line without a line feed loses its tail.
        writeStream.Write(combo, 0, combo_index);
        
        writeStream.Close();
        readStream.Close();
      }

      catch (IOException e) {
        Console.Error.Write("OpenRead() error: ");
        Console.Error.WriteLine( fileName );
        Error.handler( e.ToString() );
        return false;
      }

      catch (Exception e) {
        Error.handler( e.ToString() );
        return false;
      }

      return true;
    }

    public bool insertLF() {
      bool lineEnd = false;
      byte current;
      int count = 0;
      int combo_index = 0;

      try {

        File.Delete(TEMPORARY_BINARY);
        using Stream writeStream = File.OpenWrite( TEMPORARY_BINARY );

        using Stream readStream = File.OpenRead( fileName );

        // Same pass as insertCRLF, differing only in writing a lone LF at each end.
        ring_count = unnecessary + 1;
        prepareRing();

        readStream.Read( buffer, 0, bufferSize );
        for (int index = 0; index < bufferSize; index++) {
	  current = buffer[ index ];

	  if (current == 0x0A) {
	    count++;

	    if ( fullLevel <= count ) {
	      lineEnd = true;
            }
	  }

          ring.Dequeue();
          ring.Enqueue(current);

          if (lineEnd) {
            combo[ combo_index++ ] = 0x0A;

            prepareRing();

            count = 0;
            lineEnd = false;
          }

          else if ( !ringBeginsWithBell() ) {
            combo[ combo_index++ ] = ring_peek;
	  }
        }

        writeStream.Write(combo, 0, combo_index);
        
        writeStream.Close();
        readStream.Close();
      }

      catch (IOException e) {
        Console.Error.Write("OpenRead() error: ");
        Console.Error.WriteLine( fileName );
        Error.handler( e.ToString() );
        return false;
      }

      catch (Exception e) {
        Error.handler( e.ToString() );
        return false;
      }

      return true;
    }
  }
}
