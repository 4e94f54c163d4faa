/*
 * Turns JSON-like text into nested ArrayList and Hashtable objects, keeping every scalar (numbers,
 * words and quoted text alike) as a string. parseJson strips the outer pair of delimiters and
 * hands the inside to parseForArray or parseForHashTable. These loop by taking the leading value,
 * recursing into nested brackets, then cutting the consumed value and separators off the remaining
 * text with removeData and customTrimMethod. findcloseIndexFor finds a matching closing bracket,
 * using the stackOfIndex field as a depth stack, so parseJson clears that field before each parse.
 */
using UnityEngine;
using System.Collections;

public class NewParser : MonoBehaviour {
	
	private ArrayList stackOfIndex;
	private char[] c;
	// Use this for initialization
	void Start () {
		c = new char[1]; c[0] = ',';
	}
	
	/// <summary>
	/// Text that does not start with '[', '(' or '{' after trimming, including empty text, returns
	/// null. The last character is dropped as the closer without being checked.
	/// </summary>
	public object parseJson(string data){
		if(stackOfIndex ==null)
		{
			stackOfIndex = new ArrayList();	
		}
		else
		{
			stackOfIndex.Clear();
		}
		data = data.Trim();
		
		object obj = null ;
		// Parentheses are accepted as array delimiters, just like square brackets. The outer pair
		// is stripped, as it is for nested values.
		if(data.StartsWith("[") || data.StartsWith("("))
		{
			obj = parseForArray(data.Substring(1,data.Length-2));
		}
		else if(data.StartsWith("{"))
		{
			obj = parseForHashTable(data.Substring(1,data.Length-2));
		}
		return obj;
	}
	
	
	/// <summary>
	/// Example: `1,"x",[2]` gives "1", then `"x",[2]` gives "x" and leaves `,[2]`, then `[2]`
	/// recurses to ["2"]. The result is ["1","x",["2"]].
	/// </summary>
	private object parseForArray(string data)
	{
		ArrayList list = new ArrayList();
		data = data.Trim();
		while(data != string.Empty &&  data!=null)
		{
			object obj = null;
			string jsonValueToParse = string.Empty;
			
			if(data.StartsWith("["))
			{
				int closeIndex = findcloseIndexFor ('[',']', data,0);
				jsonValueToParse = data.Substring(1,closeIndex-1);
				obj =parseForArray(jsonValueToParse);
			}
			else if(data.StartsWith("("))
			{
				int closeIndex = findcloseIndexFor ('(',')', data,0);
				jsonValueToParse = data.Substring(1,closeIndex-1);
				obj =parseForArray(jsonValueToParse);
			}
			else if(data.StartsWith("{"))
			{
				int closeIndex = findcloseIndexFor ('{','}', data,0);
				jsonValueToParse = data.Substring(1,closeIndex-1);
				obj = parseForHashTable(jsonValueToParse);
			}
			else if(data.StartsWith("\""))
			{
				// A quoted value ends at the next double quote after the opening one.
				int index =  data.IndexOf('\"',1);
				jsonValueToParse = data.Substring(1,index -1);
				obj = jsonValueToParse;

			}
			else
			{
				jsonValueToParse= defaultData(data);
				obj = jsonValueToParse;
			}
			// removeData cuts through the value and one more character, meaning the closing quote
			// or bracket, or the comma after a bare value. Each customTrimMethod call then strips
			// repeats of its own character, in the order comma, '}', ')', ']'.
			data = removeData(data,jsonValueToParse);
			data = data.Trim();
			data  = customTrimMethod(data,",");
			data = customTrimMethod(data,"}");
			data = customTrimMethod(data,")");
			data = customTrimMethod(data,"]");
			data = data.Trim();
			list.Add(obj);
		}
		
		
		return list;
	}
	
	
	/// <summary>
	/// Example: `"a":1,"b":{"c":"d"}` takes key "a" and value "1", leaving `"b":{"c":"d"}`. Key "b"
	/// then gets a nested table, and removeData returns empty because nothing follows the closing
	/// brace.
	/// </summary>
	private object parseForHashTable(string data)
	{
		Hashtable hTable = new Hashtable();
		data = data.Trim();
		while(data != string.Empty &&  data!=null)
		{
			// The key is the text between the first two quotes, and everything up to the first
			// colon is then dropped. Hashtable.Add throws ArgumentException on a repeated key.
			string strKey = getKeyForHashTable(data);
			
			data = removeKeyFieldFromData(data,strKey);
			data = data.Trim();
			string jsonValueToParse = string.Empty;
			object obj = null ;
			
			if(data.StartsWith("["))
			{
				int closeIndex = findcloseIndexFor ('[',']', data,0);
				jsonValueToParse = data.Substring(1,closeIndex-1);
				obj =parseForArray(jsonValueToParse);
			}
			else if (data.StartsWith("("))
			{
				int closeIndex = findcloseIndexFor ('(',')', data,0);
				jsonValueToParse = data.Substring(1,closeIndex-1);
				obj =parseForArray(jsonValueToParse);
			}
			else if (data.StartsWith("{"))
			{
				int closeIndex = findcloseIndexFor ('{','}', data,0);
				jsonValueToParse = data.Substring(1,closeIndex-1);
				obj =parseForHashTable(jsonValueToParse);
			}
			else if (data.StartsWith("\""))
			{
				int index =  data.IndexOf('\"',1);
				jsonValueToParse = data.Substring(1,index -1);
				
				obj = jsonValueToParse;
				
			}
			else
			{
				jsonValueToParse= defaultData(data);
				obj = jsonValueToParse;
			}

			data = removeData(data,jsonValueToParse);
			data = data.Trim();
			data  = customTrimMethod(data,",");
			data = customTrimMethod(data,"}");
			data = customTrimMethod(data,")");
			data = customTrimMethod(data,"]");
			data = data.Trim();
			
			hTable.Add(strKey,obj);
		}
		
		
		
		return hTable;

	}
	
	/// <summary>
	/// A flat variant: each element is the text between the first '{' and the first '}' that
	/// follow, so nested braces are not tracked.
	/// </summary>
	private object parsingForArray (string data)
	{
		ArrayList list = new ArrayList();
		data = data.Trim();
		while(data != string.Empty &&  data!=null)
		{
			int startIndexOfHash =data.IndexOf('{');
			int lastIndexOfHash = data.IndexOf('}');
			string hashTableData = data.Substring(startIndexOfHash + 1,lastIndexOfHash -startIndexOfHash-1);
			list.Add(parsingForHashTable(hashTableData));
			data = removeData(data,hashTableData);
		}
		return list;
	}
	
	private Hashtable parsingForHashTable(string data)
	{
		Hashtable hTable = new Hashtable();
		data = data.Trim();
		while(data != string.Empty &&  data!=null)
		{
			string strKey = getKeyForHashTable(data);
			// Cutting through the key also skips its closing quote, so the next quoted text is
			// taken as the value. Values are always strings.
			data = removeData(data,strKey);
			string strValue = getValueForHashTable(data);
			data = removeData(data,strValue);
			hTable.Add(strKey,strValue);
		}
		return hTable;
	}
	
	/// <summary>
	/// Returns the text between the first two double quotes, or empty when there are fewer than
	/// two.
	/// </summary>
	private string getKeyForHashTable(string data)
	{
		string strr = string.Empty;
		int firstIndexQuote 	 =  data.IndexOf('\"');
		
		if (firstIndexQuote !=-1)
		{
			int secondIndexQuote =  data.IndexOf('\"',(firstIndexQuote+1));
			if (secondIndexQuote !=-1)
			{
				strr =  data.Substring(firstIndexQuote+1,(secondIndexQuote - firstIndexQuote-1));
			}
		}
		return strr;
	}
	private string getValueForHashTable(string data)
	{
		string strr = string.Empty;
		int firstIndexQuote 	 =  data.IndexOf('\"');
		
		if (firstIndexQuote !=-1)
		{
			int secondIndexQuote =  data.IndexOf('\"',(firstIndexQuote+1));
			if (secondIndexQuote !=-1)
			{
				strr =  data.Substring(firstIndexQuote+1,(secondIndexQuote - firstIndexQuote-1));
			}
		}
		return strr;
	}
	/// <summary>
	/// Returns whatever follows strKey and the one character after it (for example a closing quote
	/// or a comma). An empty strKey stands just after the opening quote or bracket at index 0.
	/// When strKey is not found, or nothing follows, the result is empty, which ends the caller's
	/// loop.
	/// </summary>
	private string removeData(string data, string strKey)
	{
		int indexOfKey = strKey == string.Empty ? 1 : data.IndexOf(strKey);
		if(indexOfKey !=-1)
		{
			indexOfKey +=strKey.Length +1;
			if(indexOfKey < data.Length)
			{
				string returnedStr = data.Substring(indexOfKey);
				return returnedStr;
			}
			else
			{
				return string.Empty;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Keeps the text after the first colon, or returns empty when there is none.
	/// </summary>
	private string removeKeyFieldFromData (string data,string strKey)
	{
		
		int indexOfKey = data.IndexOf(':');
		
		if(indexOfKey!=-1)
		{
			string returnedStr = data.Substring(indexOfKey+1);
			return returnedStr;
		}
		return string.Empty;
	}
	/// <summary>
	/// The search starts at index 1, so a leading comma stays in the value. With no later comma the
	/// whole remaining text is the value.
	/// </summary>
	private string defaultData(string data)
	{
		data = data.Trim();
		int commaIndex = data.IndexOf(',',1);
		if(commaIndex !=-1)
		{
			return data.Substring(0,commaIndex);
		}
		else
		{
			return data;
		}
	}
	
	/// <summary>
	/// Returns the text that ends two characters before the first double quote.
	/// </summary>
	private string stringData(string data)
	{
		int quoteIndex = data.IndexOf('"'); 
		return data.Substring(0,quoteIndex-1);
		
	}
	
	
	// this method removes the certain characters from data
	
	private string customTrimMethod(string data,string trimingString)
	{
		while (data.StartsWith(trimingString))
		{
			data = data.Substring(trimingString.Length);
		}
		
		return data;
		
	}
	
	
/******
 * 
 * this method will count how many multiple brace are being used
 * 
 * ******/
	
	
	private int findcloseIndexFor (char openingString, char closingString,string data,int searchingIndex )
	{
		int retIndex = -1;
		int openIndex = data.IndexOf(openingString,searchingIndex+1);
		
		int closeIndex = data.IndexOf(closingString,searchingIndex);
		if(openIndex !=-1 && openIndex <closeIndex)
		{
			stackOfIndex.Add(openIndex.ToString());
			return findcloseIndexFor (openingString,closingString,data,openIndex);
		}
		else if(closeIndex !=-1)
		{
			if(stackOfIndex.Count ==0)
			{
				return closeIndex;
			}
			else
			{
				stackOfIndex.RemoveAt(stackOfIndex.Count-1);
				return findcloseIndexFor(openingString,closingString,data,closeIndex+1);
			}
		}
		else
		{
			return retIndex;
		}
	}
	
	
	

	
	/// <summary>
	/// Walks nested collections depth first and tells them apart by full type name. String leaves
	/// match neither check, and a null element would make GetType throw.
	/// </summary>
	void displayArrayList(ArrayList list)
	{
		int count = list.Count;
		for(int i =0; i<count ; i ++)
		{
			object obj = list[i];
			if(obj.GetType().ToString() == "System.Collections.Hashtable" )
			{
				displayHashTable((Hashtable)obj);
			}
			if(obj.GetType().ToString() == "System.Collections.ArrayList" )
			{
				displayArrayList((ArrayList)obj);
			}
	
		}
	}
	
	void displayHashTable(Hashtable hTable)
	{
		foreach(string key in hTable.Keys)
		{
			 object obj = hTable[key];
			if(obj.GetType().ToString() == "System.Collections.Hashtable" )
			{
				displayHashTable((Hashtable)obj);
			}
			if(obj.GetType().ToString() == "System.Collections.ArrayList" )
			{
				displayArrayList((ArrayList)obj);
			}
		}
	}
}
