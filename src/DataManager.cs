using System.Collections.Generic;
using System.IO;
using UnityEngine;

//save data types
public class SaveTypes{
	public static int replace = 0; //replace current data with new one
	public static int add = 1; // add data to current data (split by ;)
	public static int ifnoadd = 2; //if isn't in data - add
	public static int replacei = 3; // replace if element exists, but if not - add
}


//data reading types
public class ReadTypes{
	public static int def = 0; //just get param data
	public static int startsWith = 1; //get datas when they starts with param
}

public class DataManager : MonoBehaviour {

	public void saveData(string file, string param, string data, int type){
		string path = Application.persistentDataPath+"/l/"+file+".txt";
		if(!Directory.Exists(path)){
           // CreateDirectory does nothing when the folder already exists, so calling it on every
           // save is harmless.
           Directory.CreateDirectory(Application.persistentDataPath+"/l/");
 		}
 		
		if(File.Exists(path)){ //if exists
			// The whole file is read and rewritten each save; only the first line with a matching
			// param changes.
			string data2 = readData(file, "", ReadTypes.def); //read all previous file data
			
			bool isParam = false;
			
			string[] par = data2.Split(("\n").ToCharArray()); //gets params
			
			for(int i=0; i<par.Length; i++){
				// Params and values must not contain '?' or newlines, because reading keeps only
				// the text before the next '?'.
				string[] d = par[i].Split(("?").ToCharArray());
				
				if(d[0] == param){ //if param already exists
					if(type == SaveTypes.replace || type == SaveTypes.replacei){
						d[1] = data;
						par[i] = d[0]+"?"+d[1];
					}else if(type == SaveTypes.add){
						// Appending "c" to "a;b" gives "a;b;c"; duplicates are kept.
						d[1] = d[1]+";"+data;
						par[i] = d[0]+"?"+d[1];
					}else if(type == SaveTypes.ifnoadd){
						// Appends only when no ';'-separated value exactly equals data.
						string[] vsl = d[1].Split((";").ToCharArray());
						
						bool isInValues = false;
						
						for(int j=0; j<vsl.Length; j++){
							if(vsl[j].Equals(data)){
								isInValues = true;
							}
						}
						
						if(!isInValues){
							d[1] = d[1]+";"+data;
							par[i] = d[0]+"?"+d[1];
						}
						
					}
					data2 = string.Join("\n",par); //join data
					isParam = true;
					break;
				}
				
			}
			
			if(!isParam){ //if isn't in params add it
				// A new param is added as a new line at the end.
				data2 = data2 + "\n" + param+"?" + data;
			}
			
			StreamWriter writer = File.CreateText(path); //overwrite it with new file
			writer.Write(data2);
			writer.Close();
			
			
		}else{
			StreamWriter writer = File.CreateText(path);
			writer.Write(param+"?"+data);
			writer.Close();
		}
	}

	public string readData(string file, string param, int type){
		string path = Application.persistentDataPath+"/l/"+file+".txt";
		if(File.Exists(path)){ //if file exists
			string data2 = File.ReadAllText(path); //read it
			// An empty param returns the entire file text.
			if(param == ""){ //if param not set - read all
				return data2 + "";
			}else{
				if(type == ReadTypes.def){
					string[] par = data2.Split(("\n").ToCharArray()); //get rows from read response
 					string back = "";
					foreach(string p in par){
						string[] d = p.Split(("?").ToCharArray()); //get param values
						// The first matching line wins; a missing param or file gives "".
						if(d[0] == param){ //if first value are we need param - return second values of params
							back = d[1];
							break;
						}
					}
					return back + "";
				}else if(type == ReadTypes.startsWith){
					List<string> backd = new List<string>();
					string[] par = data2.Split(("\n").ToCharArray()); //get rows from read response
					foreach(string p in par){
						string[] d = p.Split(("?").ToCharArray()); //get param values
						// Values of all lines whose param starts with the prefix are joined with
						// '|'; "lvl1?3" and "lvl2?5" give "3|5" for "lvl".
						if(d[0].StartsWith(param)){ //if first values starts with param - add values to array
							backd.Add(d[1]);
						}
					}
					return string.Join("|", backd.ToArray()); //return values splited by |
				}
				return "";
			}
		}else{
			return "";
		}
	}

}
