/*
 * Serializable form of the search index, storing each word with project ids instead of project
 * objects. Setup rebuilds it from a live RenderPlayerMenuSearchData in the same entry order, and
 * Apply does nothing.
 */
using System;
using UnityEngine;

[System.Serializable()]
public class SerializableRenderPlayerMenuSearchDataStruct 
{
	public string word;
	public string[] projects = new string[0];
	
	public SerializableRenderPlayerMenuSearchDataStruct ( string _word, string[] _projects ) 
	{
		word = _word;
		projects = _projects;
	}
}

[System.Serializable()]
public class SerializableRenderPlayerMenuSearchData : ScriptableObject 
{
	public SerializableRenderPlayerMenuSearchDataStruct[] searchData = new SerializableRenderPlayerMenuSearchDataStruct[0];
	
	public virtual void Setup ( RenderPlayerMenuSearchData _object ) 
	{
		// Previous entries are discarded.
		searchData = new SerializableRenderPlayerMenuSearchDataStruct[0];
		
		for( var i = 0; i < _object.searchData.Length; i++ )
		{
			var word = _object.searchData[i].word;
			var projects = new string[0];
			
			// Ids keep the project order of the live entry, and entries keep their positions, so
			// table positions built from either array point at the same word.
			for( var j = 0; j < _object.searchData[i].projects.Length; j++ )
				projects = AddArrays(projects,new string[]{_object.searchData[i].projects[j].id});
			
			searchData = AddArrays(searchData,new SerializableRenderPlayerMenuSearchDataStruct[]{new SerializableRenderPlayerMenuSearchDataStruct(word,projects)});
		}
	}
	
	public virtual void Apply ( RenderPlayerMenuSearchData _object ) 
	{
	}
	
	private static T[] AddArrays<T> ( T[] first, T[] second ) 
	{
		var result = new T[first.Length+second.Length];
		first.CopyTo(result,0);
		second.CopyTo(result,first.Length);
		return result;
	}
}
