/*
 * Reads a tagged input file line by line and pulls out one of three kinds of record from each
 * line: a length-prefixed string, a counted list of integers, or a counted list of doubles. Each
 * record is wrapped in a block object, the blocks are sorted with List.Sort, and their ToString
 * forms are written to the console or to a file. The constructor fixes the paths, the output
 * encoding, the joint character and three flags, and the four public methods all read that
 * configuration. Each public method keeps its own list and CheckID, so it can be called on its own
 * and in any order. Each returns 0 on success or ERROR_CODE if reading or writing failed.
 */
using System;
using System.Globalization;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace Torvotec{ 
/// <summary>
/// Holds only the configuration set in the constructor, so repeated calls share nothing except the
/// output file, which each call overwrites.
/// </summary>
class DescendingOrder{
	// for organizing letters -- typically for strings
	const bool NO_APPENDING = false;
	/// <summary>
	/// sequence_to_integer drops commas, so "1,234" parses as 1234. sequence_to_double does not
	/// accept a comma and stops its scan there.
	/// </summary>
	const char COMMA = ',';
	const char JOINT = ' ';
	/// <summary>
	/// Both parsers skip quotes, so a quoted 42 still parses as 42.
	/// </summary>
	const char QUOTE = '"';
	const int ERROR_CODE = 1;
	/// <summary>
	/// Both parsers return this on a FormatException. When it comes back as an element count, the
	/// array allocation with a negative size throws.
	/// </summary>
	const int NOT_CONVERTED = -1;
	
	// used in 'arranging_to_produce_text()'
	const string DETAILS_BEGINNING = "</string><torvotec>";
	/// <summary>
	/// The text between these two markers is the character count of the string that starts right
	/// after &lt;/string_length&gt;&lt;string&gt;.
	/// </summary>
	const string SUMMARY_SIZE_BEGINNING = "<string_length>";
	const string SUMMARY_SIZE_END = "</string_length><string>";
	/// <summary>
	/// These id markers are searched across the whole line, and only when add_ID is set. The string
	/// methods keep the id as text, while the number methods parse it with sequence_to_integer.
	/// </summary>
	const string UNIQUE_ID_BEGINNING = "<summary_details><unique_id>";
	const string UNIQUE_ID_END = "</unique_id>";
	/// <summary>
	/// This is the set sequence_to_double accepts. The scan stops at the first character outside
	/// it, so a value followed by a closing tag parses without cutting the tag off first.
	/// </summary>
	const string N_0TO9_DOT_MINUS_QUOTE = "0123456789.-\"";
	
	// used in arranging_integers_to_produce_text()
	const string INTEGER_COUNT_BEGINNING = "<integer_count>";
	const string INTEGER_COUNT_END = "</integer_count><integer>";
	const string INTEGER_VALUE_END = "</integer><integer>";
	/// <summary>
	/// This set has a comma where the double set has a dot, so an integer field holding 2.5 stops
	/// at the dot and gives 2.
	/// </summary>
	const string N_0TO9_COMMA_MINUS_QUOTE = "0123456789,-\"";
    const string FINAL_INTEGER_VALUE_END = "</integer><torvotec>";

    // used in arranging_doubles_to_produce_text()
    const string DOUBLE_COUNT_BEGINNING = "<double_count>";
    const string DOUBLE_COUNT_END = "</double_count><double>";
    const string DOUBLE_VALUE_END = "</double><double>";
    const string FINAL_DOUBLE_VALUE_END = "</double><torvotec>";

    /// <summary>
    /// When set, a line is kept only if it also has both unique-id markers; lines without them are
    /// dropped. When clear, the markers are ignored.
    /// </summary>
    bool add_ID;
	/// <summary>
	/// Chooses how a file is written. True writes each block through StreamWriter.WriteLine. False
	/// joins the blocks with ComboAppend using '\n' and writes all the bytes at once.
	/// </summary>
	bool carriage_return;
	bool report_ID;
	/// <summary>
	/// postediting turns this character into a space.
	/// </summary>
	char joint;
	/// <summary>
	/// Used only for output; input is always read through UTF_8.
	/// </summary>
	Encoding encoded;
	int line_count;
	/// <summary>
	/// These hold the character lengths of the tag constants and are added to IndexOf results to
	/// step past a tag. They count chars, not encoded bytes.
	/// </summary>
	int DETAILS_BEGINNING_SIZE;
	int DOUBLE_COUNT_BEGINNING_SIZE;
	int DOUBLE_COUNT_END_SIZE;
	int DOUBLE_VALUE_END_SIZE;
	int FINAL_DOUBLE_VALUE_END_SIZE;
	int FINAL_INTEGER_VALUE_END_SIZE;
	int INTEGER_COUNT_BEGINNING_SIZE;
	int INTEGER_COUNT_END_SIZE;
	int INTEGER_VALUE_END_SIZE;
	int SUMMARY_SIZE_BEGINNING_SIZE;
	int SUMMARY_SIZE_END_SIZE;
	int UNIQUE_ID_BEGINNING_SIZE;
	int UNIQUE_ID_END_SIZE;
	/// <summary>
	/// Output path. An empty string sends the sorted lines to the console instead.
	/// </summary>
	string new_name;
	/// <summary>
	/// Input path read by all four public methods.
	/// </summary>
	string xml_name;

	Encoding UTF_8 = Encoding.UTF8;
	

	/**************************************************************/
	
	double sequence_to_double(string phrase){
	  // Collects the leading run of digits, dots, minus signs and quotes, drops the quotes and
	  // converts the rest. A quoted 12.5 followed by a tag gives 12.5, and "1,5" gives 1. An empty
	  // run, or text like "1-2", raises a FormatException, which is reported through Error.handler
	  // and yields -1.
	  double value = NOT_CONVERTED;
	  int index = NOT_CONVERTED;

	  // Identify all the consecutive numerical values in phrase
	  StringBuilder number_only = new StringBuilder();
	  for(int k = 0; k < phrase.Length; k++){
		char itemp = phrase[k];
		index = N_0TO9_DOT_MINUS_QUOTE.IndexOf(itemp);
		// Stopping at the first foreign character means only the leading number is used, even if
		// more digits appear later in phrase.
		if(index < 0)
		  break;
		
		switch(itemp){
		case QUOTE:
		  break;
		default:
		  number_only.Append(itemp);
		  break;
		}
	  }
	  phrase = number_only.ToString();
	  try{
		// The invariant culture makes '.' the decimal separator whatever the machine's locale.
		value = Convert.ToDouble(phrase, CultureInfo.InvariantCulture); 
	  }catch(FormatException e){
		Error.handler(e.ToString());
	  }
	  return value;
	}

	/// <summary>
	/// Works like sequence_to_double, but also skips commas and converts with Convert.ToInt32. A
	/// number too large for int raises an OverflowException, which is not caught here and reaches
	/// the caller's catch(Exception), ending that read.
	/// </summary>
	int sequence_to_integer(string phrase){
	  int value = NOT_CONVERTED;
	  int index = NOT_CONVERTED;

	  // Identify all the consecutive numerical values in phrase
	  StringBuilder number_only = new StringBuilder();
	  for(int k = 0; k < phrase.Length; k++){
		char itemp = phrase[k];
		index = N_0TO9_COMMA_MINUS_QUOTE.IndexOf(itemp);
		if(index < 0)
		  break;
		
		switch(itemp){
		case QUOTE:
		  break;
		case COMMA:
		  break;
		default:
		  number_only.Append(itemp);
		  break;
		}
	  }
	  phrase = number_only.ToString();
	  try{
		value = Convert.ToInt32(phrase, CultureInfo.InvariantCulture); 
	  }catch(FormatException e){
		Error.handler(e.ToString());
	  }
	  return value;
	}

	/// <summary>
	/// Swaps spaces and '!' and turns joint into a space, one character at a time. Space and '!'
	/// are tested first, so if joint is one of them the swap wins. With joint '_', the text "a
	/// b!c_d" becomes "a!b c d".
	/// </summary>
	string postediting(string s){
	  char itemp;
	  StringBuilder s1 = new StringBuilder();
	  
	  for(int k = 0; k< s.Length; k++){
		itemp = s[k];
		
		switch(itemp){
		case ' ':
		  s1.Append('!');
		  break;
		case '!':
		  s1.Append(' ');
		  break;
		default:
		  if(itemp == joint){
			s1.Append(' ');
		  }else{
			s1.Append(itemp);
		  }
		  break;
		}
	  }
	  return s1.ToString();
	}

	/*****************************/
	public DescendingOrder(Encoding e, string n, string x, int c, char j,
						   bool a, bool i, bool r){
	  // Parameters in order: output encoding, output path, input path, count, joint, add_ID,
	  // carriage_return, report_ID. None of them is checked here.
	  encoded = e;
	  new_name = n;
	  xml_name = x;
	  line_count = c;
	  joint = j;
	  add_ID = a;
	  carriage_return = i;
	  report_ID = r;
	  
	  // The lengths are computed once so the parsing loops can add them to IndexOf results.
	  DETAILS_BEGINNING_SIZE = DETAILS_BEGINNING.Length;
	  DOUBLE_COUNT_BEGINNING_SIZE = DOUBLE_COUNT_BEGINNING.Length;
	  DOUBLE_COUNT_END_SIZE = DOUBLE_COUNT_END.Length;
	  DOUBLE_VALUE_END_SIZE = DOUBLE_VALUE_END.Length;
	  FINAL_DOUBLE_VALUE_END_SIZE = FINAL_DOUBLE_VALUE_END.Length;
	  FINAL_INTEGER_VALUE_END_SIZE = FINAL_INTEGER_VALUE_END.Length;	  
	  INTEGER_COUNT_BEGINNING_SIZE = INTEGER_COUNT_BEGINNING.Length;
	  INTEGER_COUNT_END_SIZE = INTEGER_COUNT_END.Length;
	  INTEGER_VALUE_END_SIZE = INTEGER_VALUE_END.Length;
	  SUMMARY_SIZE_BEGINNING_SIZE = SUMMARY_SIZE_BEGINNING.Length;
	  SUMMARY_SIZE_END_SIZE = SUMMARY_SIZE_END.Length;
	  UNIQUE_ID_BEGINNING_SIZE = UNIQUE_ID_BEGINNING.Length;
	  UNIQUE_ID_END_SIZE = UNIQUE_ID_END.Length;
	}
	
	/// <summary>
	/// Reads string records, sorts them and outputs them. A failure while reading stops at the
	/// failing line, but the blocks built before it are still sorted and written, and the method
	/// returns ERROR_CODE.
	/// </summary>
	public int arranging_to_produce_text(){
	  DescendingBlock block;
	  CheckID cid = new CheckID();
	  int size, tempI, phrase_begin, phrase_end, word_begin, index;
	  int errend = 0;
	  string phrase, phrase1, prephrase, unique_ID;
	  List<DescendingBlock> organize = new List<DescendingBlock>();
	  
	  StreamReader read_file = null;
	  try{
		read_file = new StreamReader(xml_name, UTF_8);
		if(add_ID){
		  while((phrase = read_file.ReadLine())!= null){
			// For "<string_length>5</string_length><string>ab cd</string><torvotec>rest", the
			// count "5" lies between offsets 15 and 16. The string starts at offset 40, so "ab cd"
			// is taken and edited to "ab!cd", and the detail text becomes "rest".
			phrase_begin = phrase.IndexOf(SUMMARY_SIZE_END); // end of 'name'
			if(phrase_begin >= 0){
			  phrase_end = phrase_begin + SUMMARY_SIZE_END_SIZE;
			  word_begin = phrase.IndexOf(SUMMARY_SIZE_BEGINNING);
			  if(word_begin >= 0){
				word_begin += SUMMARY_SIZE_BEGINNING_SIZE;
				prephrase = phrase.Substring(word_begin, phrase_begin - word_begin);
				// An unparsable length gives -1, and Substring then throws. Substring also throws
				// if the length runs past the end of the line. Either case ends the whole read in
				// the catch below.
				tempI = sequence_to_integer(prephrase);
				phrase1 = postediting(phrase.Substring(phrase_end, tempI));
				// This search runs from the start of the line, so the first </string><torvotec> on
				// it marks where the detail text begins.
				index = phrase.IndexOf(DETAILS_BEGINNING);
				index += DETAILS_BEGINNING_SIZE;
				prephrase = phrase.Substring(index);
				// add a phrase followed by a path_component to the list
				phrase_begin = phrase.IndexOf(UNIQUE_ID_END);
				// In add_ID mode, a line that lacks either id marker is dropped without any
				// message.
				if(phrase_begin >= 0){
				  word_begin = phrase.IndexOf(UNIQUE_ID_BEGINNING );
				  if(word_begin >= 0){					
					word_begin += UNIQUE_ID_BEGINNING_SIZE;
					// The id stays as raw text here. The integer and double methods parse it as a
					// number.
					unique_ID = phrase.Substring(word_begin, phrase_begin - word_begin);
					block = new DescendingBlock(cid, prephrase, phrase1, unique_ID);
					organize.Add(block);
				  }
				}
			  }
			}
		  }
		}else{
		  while((phrase = read_file.ReadLine())!= null){
			phrase_begin = phrase.IndexOf(SUMMARY_SIZE_END); // end of 'name'
			if(phrase_begin >= 0){
			  phrase_end = phrase_begin + SUMMARY_SIZE_END_SIZE;
			  word_begin = phrase.IndexOf(SUMMARY_SIZE_BEGINNING);
			  if(word_begin >= 0){
				word_begin += SUMMARY_SIZE_BEGINNING_SIZE;
				prephrase = phrase.Substring(word_begin, phrase_begin - word_begin);
				tempI = sequence_to_integer(prephrase);
				phrase1 = postediting(phrase.Substring(phrase_end, tempI));
				index = phrase.IndexOf(DETAILS_BEGINNING);
				index += DETAILS_BEGINNING_SIZE;
				prephrase = phrase.Substring(index);
				// add a phrase followed by a path_component to the list
				block = new DescendingBlock(prephrase, phrase1);
				organize.Add(block);
			  }
			}
		  }
		}
		read_file.Close();
	  }
	  catch(IOException e){
		Error.handler(e.ToString());
		Console.Error.Write("StreamReader() error: ");
		Console.Error.WriteLine(xml_name);
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  catch(Exception e){
		Error.handler(e.ToString());
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  
	  // Sorting
	  size = new_name.Length;
	  if(size == 0){
		// The order comes from the block type's own comparison.
		organize.Sort();
		organize.ForEach(delegate(DescendingBlock item){
						Console.WriteLine(item.ToString());	
					  });
		
	  }else{
		try{// Write the sorted output
		  if(carriage_return){
			// NO_APPENDING makes StreamWriter overwrite any existing file.
			StreamWriter newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
			organize.Sort();
			organize.ForEach(delegate(DescendingBlock item){
						newFile.WriteLine(item.ToString());	
					  }); 
			// Without closing, nothing would come out
			newFile.Close(); 
		  }
		  else{
			ComboAppend ca = new ComboAppend('\n');
			organize.Sort();
			organize.ForEach(delegate(DescendingBlock item){
						ca.separatorFollows(item.ToString());
					  });
			// File.OpenWrite does not truncate an existing file, so deleting it first stops stale
			// bytes from a longer old file from remaining at the end. Delete does nothing if the
			// file is absent.
			File.Delete(new_name); 
			Stream output = File.OpenWrite(new_name);
			// Encoding.GetBytes adds no byte-order mark, whereas the StreamWriter path writes the
			// encoding's preamble when the encoding has one.
			byte[] temp = encoded.GetBytes(ca.built());
			output.Write(temp, 0, temp.Length);
			output.Close();
		  }
		}
		catch(IOException e){
		  Error.handler(e.ToString());
		  Console.Error.Write("StreamWriter() error: ");
		  Console.Error.WriteLine(new_name);
		  // A write failure sets the same code as a read failure, so the caller cannot tell which
		  // step failed.
		  errend = ERROR_CODE;
		  }catch(Exception e){
			Error.handler(e.ToString());
			errend = ERROR_CODE;
		  }
	  }
	  if(report_ID){
		// The one CheckID handed to every id-carrying block in this call is reported after output.
		// Without add_ID it was passed to no block.
		cid.reportID();
	  }
	  return errend;
	}

	/// <summary>
	/// To Sort based on the sequence of integers in a text.
	/// </summary>
	public int arranging_integers_to_produce_text(){
	  // Shared by every block this call builds in add_ID mode.
	  CheckID cid = new CheckID();
	  int i, j, element_count, index, phrase_begin, phrase_end;
	  int word_begin, size, id, tempI;
	  int errend = 0;
	  int[] temp;
	  DescendingIntegerBlock block;
	  string phrase, precode, next;
	  List<DescendingIntegerBlock> organize = new List<DescendingIntegerBlock>();
	  
	  StreamReader read_file = null;
	  try{
		read_file = new StreamReader(xml_name, UTF_8);
		if(add_ID){
		  while((phrase = read_file.ReadLine())!= null){
			// For
			// "<integer_count>2</integer_count><integer>10</integer><integer>-3</integer><torvotec>abc",
			// the count is 2. The loop reads 10, the final step reads -3, and the text after the
			// record is "abc".
			phrase_begin = phrase.IndexOf(INTEGER_COUNT_END); 
			// at least 1 number; starts at '<integer_count>#</integer_count><integer>'
			if(phrase_begin >= 0){
			  // set the end of cursor
			  index = phrase_begin + INTEGER_COUNT_END_SIZE;
			  word_begin = phrase.IndexOf(INTEGER_COUNT_BEGINNING );
			  // you read up to the location of the number of elements.-- '<integer_count>#</integer_count><integer>...'
			  if(word_begin >= 0){
				// set the next cursor 
				word_begin += INTEGER_COUNT_BEGINNING_SIZE;
				precode = phrase.Substring(word_begin, phrase_begin - word_begin);
				// A count of 0 gives an empty array, so temp[0] below throws. A count that fails
				// to parse gives -1, and the allocation throws. Both end the read.
				element_count = sequence_to_integer(precode);
				temp = new int[element_count];
				
				// Here you pick up integers.
				tempI = element_count - 1;
				// With two or more values, the loop reads the first N-1 values, each ending at the
				// next </integer><integer>, and the last value ends at </integer><torvotec>.
				if(tempI > 0){			  
				  // Only this first search starts at the beginning of the line; the later ones
				  // start at the cursor.
				  phrase_end = phrase.IndexOf(INTEGER_VALUE_END);
				  for(i = 0; i < tempI; i++){
					// If the count is larger than the number of values present, IndexOf returns -1
					// here and Substring throws.
					precode = phrase.Substring(index, phrase_end - index);
					temp[i] = sequence_to_integer(precode);
					index = phrase_end + INTEGER_VALUE_END_SIZE;
					phrase_end = phrase.IndexOf(INTEGER_VALUE_END, index);
				  }
				  // The search begins at the cursor, so an earlier </integer><torvotec> elsewhere in
				  // the line cannot be matched.
				  phrase_end = phrase.IndexOf(FINAL_INTEGER_VALUE_END, index);
				  // If the count is smaller than the number of values, this substring spans the
				  // extra values. sequence_to_integer stops at the first '<', so only the first of
				  // them is kept.
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[tempI] = sequence_to_integer(precode);
				}else{
				  // This branch handles a count of 1 or less: one value is read up to the final
				  // tag.
				  phrase_end = phrase.IndexOf(FINAL_INTEGER_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[0] = sequence_to_integer(precode);
				}  
				
				// This gets the 1st phrase.
				index = phrase_end + FINAL_INTEGER_VALUE_END_SIZE;
				// This keeps everything after the final value tag, including any unique-id markers
				// that follow it.
				next = phrase.Substring(index);
				
				// This gets the unique id of this string
				phrase_begin = phrase.IndexOf(UNIQUE_ID_END);
				if(phrase_begin >= 0){
				  word_begin = phrase.IndexOf(UNIQUE_ID_BEGINNING );
				  if(word_begin >= 0){
					word_begin += UNIQUE_ID_BEGINNING_SIZE;
					precode = phrase.Substring(word_begin, phrase_begin - word_begin);
					// A non-numeric id yields -1 here.
					id = sequence_to_integer(precode);
					block = new DescendingIntegerBlock(cid, next, element_count, id);
					// Set the integer array
					block.setting(temp);  
					organize.Add(block);
				  }
				}
			  }
			}
		  }
		}else{
		  while((phrase = read_file.ReadLine())!= null){
			phrase_begin = phrase.IndexOf(INTEGER_COUNT_END);
			if(phrase_begin >= 0){
			  index = phrase_begin + INTEGER_COUNT_END_SIZE;
			  word_begin = phrase.IndexOf(INTEGER_COUNT_BEGINNING );
			  // you read up to the location of the number of elements.-- '<integer_count>#</integer_count><integer>...'
			  if(word_begin >= 0){
				word_begin += INTEGER_COUNT_BEGINNING_SIZE;
				precode = phrase.Substring(word_begin, phrase_begin - word_begin);
				element_count = sequence_to_integer(precode);
				// This branch parses the values exactly as the add_ID branch does; only the block
				// construction differs.
				temp = new int[element_count];
				
				// Here you pick up integers.
				tempI = element_count - 1;
				if(tempI > 0){
				  phrase_end = phrase.IndexOf(INTEGER_VALUE_END);
				  for(j = 0; j < tempI; j++){
					precode = phrase.Substring(index, phrase_end - index);
					temp[j] = sequence_to_integer(precode);
					index = phrase_end + INTEGER_VALUE_END_SIZE;
					phrase_end = phrase.IndexOf(INTEGER_VALUE_END, index);
				  }
				  phrase_end = phrase.IndexOf(FINAL_INTEGER_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[tempI] = sequence_to_integer(precode);
				}else{
				  phrase_end = phrase.IndexOf(FINAL_INTEGER_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[0] = sequence_to_integer(precode);
				}
				// This gets the 1st phrase after the final integer/number.
				index = phrase_end + FINAL_INTEGER_VALUE_END_SIZE;
				next = phrase.Substring(index);
				
				// store at the end of line
				block = new DescendingIntegerBlock(next, element_count);
				// Set the integer array
				block.setting(temp);  
				organize.Add(block); // done
			  }
			}
		  }
		}
		
		read_file.Close();
	  }
	  catch(IOException e){
		Error.handler(e.ToString());
		Console.Error.Write("StreamReader() error: ");
		Console.Error.WriteLine(xml_name);
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  catch(Exception e){
		Error.handler(e.ToString());
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  
	  // Sorting
	  size = new_name.Length;
	  if(size == 0){
		organize.Sort();
		organize.ForEach(delegate(DescendingIntegerBlock item){
						Console.WriteLine(item.ToString());	
					  });
		
	  }else{
		try{// Write the sorted output
		  if(carriage_return){
			StreamWriter newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
			organize.Sort();
			organize.ForEach(delegate(DescendingIntegerBlock item){
						newFile.WriteLine(item.ToString());	
					  }); 
			// Without closing, nothing would come out
			newFile.Close(); 
		  }
		  else{
			// Output follows the same three routes as in arranging_to_produce_text.
			ComboAppend ca = new ComboAppend('\n');
			organize.Sort();
			organize.ForEach(delegate(DescendingIntegerBlock item){
						ca.separatorFollows(item.ToString());
					  });
			File.Delete(new_name); 
			Stream output = File.OpenWrite(new_name);
			byte[] bytes = encoded.GetBytes(ca.built());
			output.Write(bytes, 0, bytes.Length);
			output.Close();
		  }
		}
		catch(IOException e){
		  Error.handler(e.ToString());
		  Console.Error.Write("StreamWriter() error: ");
		  Console.Error.WriteLine(new_name);
		  errend = ERROR_CODE;
		  }catch(Exception e){
			Error.handler(e.ToString());
			errend = ERROR_CODE;
		  }
	  }
	  if(report_ID){
		cid.reportID();
	  }
	  return errend;
	}

	/// <summary>
	/// To Sort based on the sequence of double values in a text.
	/// </summary>
	public int arranging_doubles_to_produce_text(){
	  // Shared by every block this call builds in add_ID mode.
	  CheckID cid = new CheckID();
	  int i, j, element_count, index, phrase_begin, phrase_end;
	  int word_begin, size, id, tempI;
	  int errend = 0;
	  double[] temp;
	  DescendingDoubleBlock block;
	  string phrase, precode, next;
	  List<DescendingDoubleBlock> organize = new List<DescendingDoubleBlock>();
	  
	  StreamReader read_file = null;
	  try{
		read_file = new StreamReader(xml_name, UTF_8);
		if(add_ID){
		  while((phrase = read_file.ReadLine())!= null){
			phrase_begin = phrase.IndexOf(DOUBLE_COUNT_END); 
			// at least 1 number; starts at '<double_count>#</double_count><double>'
			if(phrase_begin >= 0){
			  // set the end of cursor
			  index = phrase_begin + DOUBLE_COUNT_END_SIZE;
			  word_begin = phrase.IndexOf(DOUBLE_COUNT_BEGINNING );
			  // you read up to the location of the number of elements.-- '<double_count>#</double_count><double>...'
			  if(word_begin >= 0){
				// set the next cursor 
				word_begin += DOUBLE_COUNT_BEGINNING_SIZE;
				precode = phrase.Substring(word_begin, phrase_begin - word_begin);
				// The count goes through the integer parser, so "3.0" stops at the dot and gives
				// 3.
				element_count = sequence_to_integer(precode);
				temp = new double[element_count];
				
				// Here you pick up doubles.
				tempI = element_count - 1;
				if(tempI > 0){			  
				  phrase_end = phrase.IndexOf(DOUBLE_VALUE_END);
				  for(i = 0; i < tempI; i++){
					precode = phrase.Substring(index, phrase_end - index);
					// Values go through sequence_to_double, so "1,5" gives 1 because the comma
					// ends the scan, and "-2.25" gives -2.25.
					temp[i] = sequence_to_double(precode);
					index = phrase_end + DOUBLE_VALUE_END_SIZE;
					phrase_end = phrase.IndexOf(DOUBLE_VALUE_END, index);
				  }
				  // The search for the final tag starts at the cursor, so the </double><torvotec>
				  // that closes the last value is found.
				  phrase_end = phrase.IndexOf(FINAL_DOUBLE_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[tempI] = sequence_to_double(precode);
				}else{
				  phrase_end = phrase.IndexOf(FINAL_DOUBLE_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[0] = sequence_to_double(precode);
				}  
				
				// This gets the 1st phrase.
				index = phrase_end + FINAL_DOUBLE_VALUE_END_SIZE;
				next = phrase.Substring(index);
				
				// This gets the unique id of this string
				phrase_begin = phrase.IndexOf(UNIQUE_ID_END);
				if(phrase_begin >= 0){
				  word_begin = phrase.IndexOf(UNIQUE_ID_BEGINNING );
				  if(word_begin >= 0){
					word_begin += UNIQUE_ID_BEGINNING_SIZE;
					precode = phrase.Substring(word_begin, phrase_begin - word_begin);
					// As in the integer method, the id is parsed as an integer. A non-numeric id
					// yields -1.
					id = sequence_to_integer(precode);
					block = new DescendingDoubleBlock(cid, next, element_count, id);
					// Set the double array
					block.setting(temp);  
					organize.Add(block);
				  }
				}
			  }
			}
		  }
		}else{
		  while((phrase = read_file.ReadLine())!= null){
			phrase_begin = phrase.IndexOf(DOUBLE_COUNT_END);
			if(phrase_begin >= 0){
			  index = phrase_begin + DOUBLE_COUNT_END_SIZE;
			  word_begin = phrase.IndexOf(DOUBLE_COUNT_BEGINNING );
			  // you read up to the location of the number of elements.-- '<double_count>#</double_count><double>...'
			  if(word_begin >= 0){
				word_begin += DOUBLE_COUNT_BEGINNING_SIZE;
				precode = phrase.Substring(word_begin, phrase_begin - word_begin);
				element_count = sequence_to_integer(precode);
				temp = new double[element_count];
				
				// Here you pick up doubles.
				tempI = element_count - 1;
				if(tempI > 0){
				  phrase_end = phrase.IndexOf(DOUBLE_VALUE_END);
				  for(j = 0; j < tempI; j++){
					precode = phrase.Substring(index, phrase_end - index);
					temp[j] = sequence_to_double(precode);
					index = phrase_end + DOUBLE_VALUE_END_SIZE;
					phrase_end = phrase.IndexOf(DOUBLE_VALUE_END, index);
				  }
				  phrase_end = phrase.IndexOf(FINAL_DOUBLE_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[tempI] = sequence_to_double(precode);
				}else{
				  // A count of 0 makes this index out of range, which ends the read through the
				  // catch below.
				  phrase_end = phrase.IndexOf(FINAL_DOUBLE_VALUE_END, index);
				  precode = phrase.Substring(index, phrase_end - index);
				  temp[0] = sequence_to_double(precode);
				}
				// This gets the 1st phrase after the final number.
				index = phrase_end + FINAL_DOUBLE_VALUE_END_SIZE;
				next = phrase.Substring(index);
				
				// store at the end of line
				block = new DescendingDoubleBlock(next, element_count);
				// Set the double array
				block.setting(temp);  
				organize.Add(block); // done
			  }
			}
		  }
		}
		
		read_file.Close();
	  }
	  catch(IOException e){
		Error.handler(e.ToString());
		Console.Error.Write("StreamReader() error: ");
		Console.Error.WriteLine(xml_name);
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  catch(Exception e){
		Error.handler(e.ToString());
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  
	  // Sorting
	  size = new_name.Length;
	  if(size == 0){
		organize.Sort();
		organize.ForEach(delegate(DescendingDoubleBlock item){
						Console.WriteLine(item.ToString());	
					  });
		
	  }else{
		try{// Write the sorted output
		  if(carriage_return){
			StreamWriter newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
			organize.Sort();
			organize.ForEach(delegate(DescendingDoubleBlock item){
						newFile.WriteLine(item.ToString());	
					  }); 
			// Without closing, nothing would come out
			newFile.Close(); 
		  }
		  else{
			ComboAppend ca = new ComboAppend('\n');
			organize.Sort();
			organize.ForEach(delegate(DescendingDoubleBlock item){
						ca.separatorFollows(item.ToString());
					  });
			File.Delete(new_name); 
			Stream output = File.OpenWrite(new_name);
			byte[] bytes = encoded.GetBytes(ca.built());
			output.Write(bytes, 0, bytes.Length);
			output.Close();
		  }
		}
		catch(IOException e){
		  Error.handler(e.ToString());
		  Console.Error.Write("StreamWriter() error: ");
		  Console.Error.WriteLine(new_name);
		  errend = ERROR_CODE;
		  }catch(Exception e){
			Error.handler(e.ToString());
			errend = ERROR_CODE;
		  }
	  }
	  if(report_ID){
		cid.reportID();
	  }
	  return errend;
	}


	/**************************/
	public int case_insensitive_arranging_to_produce_text(){
	  // Parses exactly like arranging_to_produce_text. Only the block type differs, and that
	  // type's comparison decides the order.
	  DescendingUpperCaseBlock block;
	  CheckID cid = new CheckID();
	  int size, tempI, phrase_begin, phrase_end, word_begin, index;
	  int errend = 0;
	  string phrase, phrase1, prephrase, unique_ID;
	  List<DescendingUpperCaseBlock> organize = new List<DescendingUpperCaseBlock>();

	  StreamReader read_file = null;
	  try{
		read_file = new StreamReader(xml_name, UTF_8);
		if(add_ID){
		  while((phrase = read_file.ReadLine())!= null){
			phrase_begin = phrase.IndexOf(SUMMARY_SIZE_END); // end of 'name'
			if(phrase_begin >= 0){
			  phrase_end = phrase_begin + SUMMARY_SIZE_END_SIZE;
			  word_begin = phrase.IndexOf(SUMMARY_SIZE_BEGINNING);
			  if(word_begin >= 0){
				word_begin += SUMMARY_SIZE_BEGINNING_SIZE;
				prephrase = phrase.Substring(word_begin, phrase_begin - word_begin);
				tempI = sequence_to_integer(prephrase);
				phrase1 = postediting(phrase.Substring(phrase_end, tempI));
				index = phrase.IndexOf(DETAILS_BEGINNING);
				index += DETAILS_BEGINNING_SIZE;
				prephrase = phrase.Substring(index);
				// add a phrase followed by a path_component to the list
				phrase_begin = phrase.IndexOf(UNIQUE_ID_END);
				if(phrase_begin >= 0){
				  word_begin = phrase.IndexOf(UNIQUE_ID_BEGINNING );
				  if(word_begin >= 0){					
					word_begin += UNIQUE_ID_BEGINNING_SIZE;
					unique_ID = phrase.Substring(word_begin, phrase_begin - word_begin);
					// The id stays as raw text, as in the other string method.
					block = new DescendingUpperCaseBlock(cid, prephrase, phrase1, unique_ID);
					organize.Add(block);
				  }
				}
			  }
			}
		  }
		}else{
		  while((phrase = read_file.ReadLine())!= null){
			phrase_begin = phrase.IndexOf(SUMMARY_SIZE_END); // end of 'name'
			if(phrase_begin >= 0){
			  phrase_end = phrase_begin + SUMMARY_SIZE_END_SIZE;
			  word_begin = phrase.IndexOf(SUMMARY_SIZE_BEGINNING);
			  if(word_begin >= 0){
				word_begin += SUMMARY_SIZE_BEGINNING_SIZE;
				prephrase = phrase.Substring(word_begin, phrase_begin - word_begin);
				tempI = sequence_to_integer(prephrase);
				phrase1 = postediting(phrase.Substring(phrase_end, tempI));
				index = phrase.IndexOf(DETAILS_BEGINNING);
				index += DETAILS_BEGINNING_SIZE;
				prephrase = phrase.Substring(index);
				// add a phrase followed by a path_component to the list
				block = new DescendingUpperCaseBlock(prephrase, phrase1);
				organize.Add(block);
			  }
			}
		  }
		}
		read_file.Close();
	  }
	  catch(IOException e){
		Error.handler(e.ToString());
		Console.Error.Write("StreamReader() error: ");
		Console.Error.WriteLine(xml_name);
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  catch(Exception e){
		Error.handler(e.ToString());
		errend = ERROR_CODE;
		if(read_file != null){ read_file.Close(); }
	  }
	  
	  // Sorting
	  size = new_name.Length;
	  if(size == 0){
		// List.Sort uses DescendingUpperCaseBlock's comparison, which is the only thing that
		// distinguishes this method's output order.
		organize.Sort();
		organize.ForEach(delegate(DescendingUpperCaseBlock item){
						Console.WriteLine(item.ToString());	
					  });
		
	  }else{
		try{// Write the sorted output
		  if(carriage_return){
			StreamWriter newFile = new StreamWriter(new_name, NO_APPENDING, encoded);
			organize.Sort();
			organize.ForEach(delegate(DescendingUpperCaseBlock item){ 
						newFile.WriteLine(item.ToString());	
					  }); 
			// Without closing, nothing would come out
			newFile.Close(); 
		  }
		  else{
			ComboAppend ca = new ComboAppend('\n');
			organize.Sort();
			organize.ForEach(delegate(DescendingUpperCaseBlock item){
						ca.separatorFollows(item.ToString());
					  });
			// Deleting first keeps the File.OpenWrite path from leaving stale bytes after a
			// shorter new output.
			File.Delete(new_name); 
			Stream output = File.OpenWrite(new_name);
			byte[] temp = encoded.GetBytes(ca.built());
			output.Write(temp, 0, temp.Length);
			output.Close();
		  }
		}
		catch(IOException e){
		  Error.handler(e.ToString());
		  Console.Error.Write("StreamWriter() error: ");
		  Console.Error.WriteLine(new_name);
		  errend = ERROR_CODE;
		  }catch(Exception e){
			Error.handler(e.ToString());
			errend = ERROR_CODE;
		  }
	  }
	  if(report_ID){
		cid.reportID();
	  }
	  // Returns 0, or ERROR_CODE if reading or writing failed. After a read failure, the partial
	  // result has still been written.
	  return errend;
	}
  }// class ends
}// Torvotec ends
