/*
 * Maps each project's main and sub category pair onto a synthetic category, and lets an editor
 * user run maintenance passes from inspector toggles. Update fills the mapping table on first use
 * through InitCategoryData, which finds the RenderPlayerMenuDataManager and resolves every id
 * triple through it. Update then runs whichever of SetMainSyntheticCategory,
 * OptimizeMainSyntheticCategory or WriteTable is flagged and clears the flag.
 * SetMainSyntheticCategory assigns each project's mainSyntheticCategory from the table, and
 * OptimizeMainSyntheticCategory then moves projects into the least populated synthetic categories.
 * The optimizer and WriteTable write HTML reports to the working directory, and all of these
 * passes read and change the project objects held by the shared data manager.
 */
using UnityEngine;
using System.Text;
using System.IO;
using UnityScript.Lang;
using System;
	
[System.SerializableAttribute]
[ExecuteInEditMode]
public class RenderPlayerMenuProjectLogoManager : MonoBehaviour
{
	/// <summary>
	/// Mapping rows of main category, sub category and target synthetic category; while this is
	/// empty, Update calls InitCategoryData to fill it.
	/// </summary>
	public RenderPlayerMenuProjectLogoManagerCategoryData[] categoryData;
	
	public SerializableRenderPlayerMenuProjectLogoData serializedData ;
	
	/// <summary>
	/// Inspector trigger, like the two flags below it: when set, Update runs the matching pass once
	/// and clears the flag, so each tick of the box gives one run.
	/// </summary>
	public bool setMainSyntheticCategory;
	
	public bool optimizeMainSyntheticCategory;
	
	public bool writeTable;
	
	/// <summary>
	/// Pass budget for OptimizeMainSyntheticCategory, which decrements this field itself, so once
	/// it reaches zero later runs make no passes until it is set again.
	/// </summary>
	public int iteration;// = 3;
	
	public RenderPlayerMenuDataManager renderPlayerMenuDataManager;
	
	/// <summary>
	/// Categories the optimizer has already settled on, which it will no longer pick as the
	/// smallest; SetMainSyntheticCategory empties this list.
	/// </summary>
	private RenderPlayerMenuSyntheticCategoryData[] excludedSyntheticCategories;// = new RenderPlayerMenuSyntheticCategoryData[0];
	
	/// <summary>
	/// Defaults are an empty mapping table, an empty exclusion list and three optimizer passes.
	/// </summary>
	public RenderPlayerMenuProjectLogoManager()
	{
		categoryData = new RenderPlayerMenuProjectLogoManagerCategoryData[0];
		iteration = 3;
		excludedSyntheticCategories = new RenderPlayerMenuSyntheticCategoryData[0];
	}
	
	/// <summary>
	/// Returns a new array one element longer, with the item last, and leaves the input untouched,
	/// so callers must store the result; each append copies the whole array.
	/// </summary>
	private static T[] AddToArray<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		System.Array.Copy(array, result, array.Length);
		result[array.Length] = item;
		return result;
	}
	
	public virtual void Awake()
	{
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		if (categoryData.Length == 0)
		{
			// An empty table is refilled on every Update until AddCategoryData manages to add
			// rows, which needs a data manager to be found.
			InitCategoryData();
		}
		
		if (setMainSyntheticCategory)
		{
			SetMainSyntheticCategory();
			setMainSyntheticCategory = false;
		}
		
		if (optimizeMainSyntheticCategory)
		{
			OptimizeMainSyntheticCategory();
			optimizeMainSyntheticCategory = false;
		}
		
		if (writeTable)
		{
			WriteTable();
			writeTable = false;
		}
	}
	
	/// <summary>
	/// Builds an id and main-synthetic-category-type pair for each project that exists and has a
	/// main synthetic category, in the data manager's project order, and logs every other project
	/// instead.
	/// </summary>
	public virtual SerializableRenderPlayerMenuProjectLogoDataStruct[] GetProjectData()
	{
		int i = 0;
		SerializableRenderPlayerMenuProjectLogoDataStruct[] projectData = new SerializableRenderPlayerMenuProjectLogoDataStruct[0];
		for (i = 0; i < renderPlayerMenuDataManager.projects.Length; i++)
		{
			if (renderPlayerMenuDataManager.projects[i] && renderPlayerMenuDataManager.projects[i].mainSyntheticCategory)
			{
				projectData = AddToArray(projectData, new SerializableRenderPlayerMenuProjectLogoDataStruct(renderPlayerMenuDataManager.projects[i].id, renderPlayerMenuDataManager.projects[i].mainSyntheticCategory.type));
			}
			else
			{
				Debug.Log("!renderPlayerMenuDataManager.projects[i].mainSyntheticCategory" + ((renderPlayerMenuDataManager.projects[i] == null) ? string.Empty : " - " + renderPlayerMenuDataManager.projects[i].id));
			}
		}
		
		return projectData;
	}
	
	/// <summary>
	/// Compares by reference (or the type's equality operator); an empty array gives false.
	/// </summary>
	public virtual bool IsSyntheticCategoryInArray(RenderPlayerMenuSyntheticCategoryData syntheticCategory, RenderPlayerMenuSyntheticCategoryData[] array)
	{
		int i = 0;
		for (i = 0; i < array.Length; i++)
		{
			if (array[i] == syntheticCategory)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Greedy rebalancing: each pass takes the non-Menu, non-excluded category with the fewest base
	/// projects (projects whose main synthetic category is that category) and pulls into it the
	/// listed project whose current main category is most populated. For example, with base counts
	/// A=2, B=5, C=1, category C is picked; if C lists p1 (main A) and p2 (main B), p2 moves to C,
	/// giving B=4 and C=2.
	/// </summary>
	public virtual void OptimizeMainSyntheticCategory()
	{
		int isChanged = 1;
		String html = string.Empty;
		html += "<table>" + "\n";
		int i;
		html += "<tr>" + "\n";
		for (i = 0; i < renderPlayerMenuDataManager.syntheticCategories.Length; i++)
		{
			if (renderPlayerMenuDataManager.syntheticCategories[i].type != RenderPlayerMenuSyntheticCategoryType.Menu)
			{
				html += "<td>";
				html += renderPlayerMenuDataManager.syntheticCategories[i].name;
				html += "</td>";
			}
		}
		
		html += "</tr>" + "\n";
		while (isChanged > 0 && iteration > 0)
		{
			RenderPlayerMenuSyntheticCategoryData smallestSyntheticCategory = null;
			
			// Sentinel start value, so the first eligible category always becomes the smallest;
			// the strict comparison keeps the earliest category on ties.
			int smallestSyntheticCategorySize = 999999999;

			int syntheticCategorySize = 0;
			String bgColor = string.Empty;
			int[] syntheticCategorySizes = new int[0];
			for (i = 0; i < renderPlayerMenuDataManager.syntheticCategories.Length; i++)
			{
				// Every category has a size entry, so the sizes line up with the full list.
				syntheticCategorySize = GetBaseProjectCount(renderPlayerMenuDataManager.syntheticCategories[i]);
				syntheticCategorySizes = AddToArray(syntheticCategorySizes, syntheticCategorySize);
				if (renderPlayerMenuDataManager.syntheticCategories[i].type != RenderPlayerMenuSyntheticCategoryType.Menu)
				{
					if (syntheticCategorySize < smallestSyntheticCategorySize)
					{
						if (!IsSyntheticCategoryInArray(renderPlayerMenuDataManager.syntheticCategories[i], excludedSyntheticCategories))
						{
							smallestSyntheticCategorySize = syntheticCategorySize;
							smallestSyntheticCategory = renderPlayerMenuDataManager.syntheticCategories[i];
						}
					}
				}
			}
			
			if (smallestSyntheticCategory)
			{
				// The priority comparison needs the current best project, which is re-read from
				// its stored index at each step.
				RenderPlayerMenuProjectData biggestProjectData = null;
				int biggestProjectSize = 0;
				int biggestProjectSizeId = -1;
				for (i = 0; i < smallestSyntheticCategory.projects.Length; i++)
				{
					if (biggestProjectSizeId > -1)
					{
						biggestProjectData = smallestSyntheticCategory.projects[biggestProjectSizeId];
					}
					
					int projectSize = 0;
					// The size of the project's current main category comes from this pass's
					// snapshot, not a recount; a main category that is not in the list counts as
					// 0.
					projectSize = GetBaseProjectCount(smallestSyntheticCategory.projects[i].mainSyntheticCategory, renderPlayerMenuDataManager.syntheticCategories, syntheticCategorySizes);
					// A project wins only with a strictly larger size and a priority not below the
					// current best. Size 0 never wins, because the best size starts at 0.
					if (projectSize > biggestProjectSize)
					{
						if (biggestProjectData == null || !(smallestSyntheticCategory.projects[i].priority < biggestProjectData.priority))
						{
							biggestProjectSizeId = i;
							biggestProjectSize = projectSize;
							biggestProjectData = smallestSyntheticCategory.projects[i];
						}
					}
				}
				
				if (biggestProjectData)
				{
					Debug.Log(smallestSyntheticCategory.name + ": " + biggestProjectData.name + ".mainSyntheticCategory: " + biggestProjectData.mainSyntheticCategory.name + " <- " + smallestSyntheticCategory.name);
					// The chosen project already has the smallest category as its main, so moving
					// it gains nothing, and the category is excluded from later passes.
					if (biggestProjectData.mainSyntheticCategory == smallestSyntheticCategory)
					{
						if (!IsSyntheticCategoryInArray(smallestSyntheticCategory, excludedSyntheticCategories))
						{
							excludedSyntheticCategories = AddToArray(excludedSyntheticCategories, smallestSyntheticCategory);
						}
						else
						{
							isChanged = 0;
						}
					}
					else
					{
						isChanged = 1;
					}
					
					// The assignment happens in both branches; it is a no-op when the project
					// already belonged here.
					biggestProjectData.mainSyntheticCategory = smallestSyntheticCategory;
				}
			}
			
			// Counts in this row are recounted after the move, and the picked category's cell is
			// shaded.
			html += "<tr>" + "\n";
			for (i = 0; i < renderPlayerMenuDataManager.syntheticCategories.Length; i++)
			{
				if (renderPlayerMenuDataManager.syntheticCategories[i] == smallestSyntheticCategory)
				{
					bgColor = " style=\"background-color: #ddeeff\"";
				}
				else
				{
					bgColor = string.Empty;
				}
				
				if (renderPlayerMenuDataManager.syntheticCategories[i].type != RenderPlayerMenuSyntheticCategoryType.Menu)
				{
					html += "<td" + bgColor + ">";
					html += GetBaseProjectCount(renderPlayerMenuDataManager.syntheticCategories[i]);
					html += "</td>";
				}
			}
			
			html += "</tr>" + "\n";
			iteration--;
		}
		
		html += "</table>";
		
		// Replaces any earlier report of the same name, relative to the working directory.
		SaveFile(html, "debugTable.html");
	}
	
	/// <summary>
	/// Finds the category's position in the list and returns the count at that position in the
	/// parallel array; a category that is not in the list, such as a null one, gives 0.
	/// </summary>
	public virtual int GetBaseProjectCount(RenderPlayerMenuSyntheticCategoryData syntheticCategory, RenderPlayerMenuSyntheticCategoryData[] syntheticCategories, int[] projectCounts)
	{
		int idx = 0;
		for (idx = 0; idx < syntheticCategories.Length; idx++)
		{
			if (syntheticCategories[idx] == syntheticCategory)
			{
				return projectCounts[idx];
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Counts the category's listed projects that also name it as their main category, so a project
	/// listed under several categories counts toward only one of them.
	/// </summary>
	public virtual int GetBaseProjectCount(RenderPlayerMenuSyntheticCategoryData syntheticCategory)
	{
		int baseProjectCount = 0;
		int i;
		for (i = 0; i < syntheticCategory.projects.Length; i++)
		{
			if (syntheticCategory.projects[i].mainSyntheticCategory == syntheticCategory)
			{
				baseProjectCount++;
			}
		}
		
		return baseProjectCount;
	}
	
	/// <summary>
	/// Clears the exclusions so a fresh optimization starts over, then gives each project the
	/// synthetic category of the row that matches both its main and sub category. If several rows
	/// match, the last one wins; a project with no matching row keeps its previous value. Without a
	/// data manager, nothing is assigned.
	/// </summary>
	public virtual void SetMainSyntheticCategory()
	{
		excludedSyntheticCategories = new RenderPlayerMenuSyntheticCategoryData[0];
		if (renderPlayerMenuDataManager)
		{
			int i = 0;
			int j = 0;
			for (i = 0; i < renderPlayerMenuDataManager.projects.Length; i++)
			{
				for (j = 0; j < categoryData.Length; j++)
				{
					if (categoryData[j].mainCategory == renderPlayerMenuDataManager.projects[i].mainCategory)
					{
						if (categoryData[j].subCategory == renderPlayerMenuDataManager.projects[i].subCategory)
						{
							renderPlayerMenuDataManager.projects[i].mainSyntheticCategory = categoryData[j].syntheticCategory;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first row that matches both categories, whereas SetMainSyntheticCategory applies
	/// the last match; gives null when no row matches.
	/// </summary>
	public virtual RenderPlayerMenuSyntheticCategoryData GetSyntheticCategory(RenderPlayerMenuMainCategoryData mainCategory, RenderPlayerMenuSubCategoryData subCategory)
	{
		int i;
		for (i = 0; i < categoryData.Length; i++)
		{
			if (categoryData[i].mainCategory == mainCategory)
			{
				if (categoryData[i].subCategory == subCategory)
				{
					return categoryData[i].syntheticCategory;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Audit table with one row per project: the project id, the synthetic category the mapping
	/// gives it, and that category's project count with the name of the smallest category the
	/// project is listed in.
	/// </summary>
	public virtual void WriteTable()
	{
		string html = string.Empty;
		html += "<table border=\"1\">" + "\n";
		int i;
		int j;
		for (i = 0; i < renderPlayerMenuDataManager.projects.Length; i++)
		{
			RenderPlayerMenuSyntheticCategoryData syntheticCategory = GetSyntheticCategory(renderPlayerMenuDataManager.projects[i].mainCategory, renderPlayerMenuDataManager.projects[i].subCategory);
			bool containsCategory = false;
			for (j = 0; j < renderPlayerMenuDataManager.projects[i].syntheticCategories.Length; j++)
			{
				if (renderPlayerMenuDataManager.projects[i].syntheticCategories[j] == syntheticCategory)
				{
					containsCategory = true;
					break;
				}
			}
			
			String bgColor = string.Empty;
			// The mapped-category cell gets the first colour when the project's own synthetic
			// categories include that category, and the second colour otherwise.
			if (containsCategory)
			{
				bgColor = " style=\"background-color: #33dd33\"";
			}
			else
			{
				bgColor = " style=\"background-color: #dd3333\"";
			}
			
			html += "<tr>" + "\n";
			html += "<td>" + "\n";
			html += renderPlayerMenuDataManager.projects[i].id + "\n";
			html += "</td>" + "\n";
			html += "<td" + bgColor + ">" + "\n";
			if (syntheticCategory)
			{
				html += syntheticCategory.id + "\n";
			}
			
			html += "</td>" + "\n";
			// The smallest category is judged by its total listed projects, not by base count;
			// ties keep the first, and an empty list leaves it null.
			int minSize = 999999999;
			RenderPlayerMenuSyntheticCategoryData minimalSyntheticCategory = null;
			for (j = 0; j < renderPlayerMenuDataManager.projects[i].syntheticCategories.Length; j++)
			{
				int size = renderPlayerMenuDataManager.projects[i].syntheticCategories[j].projects.Length;
				if (size < minSize)
				{
					minimalSyntheticCategory = renderPlayerMenuDataManager.projects[i].syntheticCategories[j];
					minSize = size;
				}
			}
			
			// When the project has no mapping and no categories, both values are null, compare
			// equal, and the cell gets the first colour.
			if (minimalSyntheticCategory == syntheticCategory)
			{
				bgColor = " style=\"background-color: #33dd33\"";
			}
			else
			{
				bgColor = " style=\"background-color: #dd3333\"";
			}
			
			html += "<td" + bgColor + ">" + "\n";
			if (syntheticCategory)
			{
				html += syntheticCategory.projects.Length + " " + ((minimalSyntheticCategory == null) ? "?" : minimalSyntheticCategory.name);
			}
			
			html += "</td>" + "\n";
			html += "</tr>" + "\n";
		}
		
		html += "</table>" + "\n";
		SaveFile(html, "categoryTable.html");
	}
	
	/// <summary>
	/// Overwrites any existing file (append is false) and writes UTF-8 with a byte order mark; a
	/// relative path resolves against the process working directory.
	/// </summary>
	public virtual void SaveFile(string text, string filePath)
	{
		StreamWriter writer = new StreamWriter(filePath, false, new UTF8Encoding(true));
		writer.Write(text);
		writer.Close();
	}
	
	/// <summary>
	/// Resolves the three ids through the data manager and appends a row, even when a lookup
	/// returns nothing usable. Without a data manager, no row is added, the table stays empty, and
	/// Update tries again.
	/// </summary>
	public virtual void AddCategoryData(string mainCategoryId, string subCategoryId, string projectId)
	{
		if (renderPlayerMenuDataManager)
		{
			RenderPlayerMenuMainCategoryData mainCategory = renderPlayerMenuDataManager.GetMainCategory(mainCategoryId);
			RenderPlayerMenuSubCategoryData subCategory = renderPlayerMenuDataManager.GetSubCategory(mainCategoryId, subCategoryId);
			RenderPlayerMenuSyntheticCategoryData syntheticCategory = renderPlayerMenuDataManager.GetSyntheticCategory(projectId);
			categoryData = AddToArray(categoryData, new RenderPlayerMenuProjectLogoManagerCategoryData(mainCategory, subCategory, syntheticCategory));
		}
	}
	
	/// <summary>
	/// Locates the data manager with FindObjectOfType if none is assigned. Several sub categories
	/// can share one synthetic category, and calling this again appends duplicate rows instead of
	/// replacing the table.
	/// </summary>
	public virtual void InitCategoryData()
	{
		if (!renderPlayerMenuDataManager)
		{
			renderPlayerMenuDataManager = (RenderPlayerMenuDataManager)UnityEngine.Object.FindObjectOfType(typeof(RenderPlayerMenuDataManager));
		}
		
		this.AddCategoryData("ANY", "irodalom", "muveszetek");
		this.AddCategoryData("ANY", "nyelvtan", "muveszetek");
		this.AddCategoryData("BIO", "allat", "elovilag");
		this.AddCategoryData("BIO", "ember", "ember");
		this.AddCategoryData("BIO", "micro", "kemiaszerves");
		this.AddCategoryData("BIO", "noveny", "elovilag");
		this.AddCategoryData("ENK", "hangszer", "zene");
		this.AddCategoryData("FIZ", "elektro", "fizika");
		this.AddCategoryData("FIZ", "kvantum", "fizika");
		this.AddCategoryData("FIZ", "mechanika", "fizika");
		this.AddCategoryData("FIZ", "termo", "fizika");
		this.AddCategoryData("FOL", "altalanos", "foldrajz");
		this.AddCategoryData("FOL", "tarsadalom", "gazdasag");
		this.AddCategoryData("FOL", "termeszet", "foldrajz");
		this.AddCategoryData("KEM", "fizikai", "kemiaaltalanos");
		this.AddCategoryData("KEM", "szerves", "kemiaszerves");
		this.AddCategoryData("KEM", "szervetlen", "kemiaszervetlen");
		this.AddCategoryData("MAT", "algebra", "matematika");
		this.AddCategoryData("MAT", "diszkretmat", "matematika");
		this.AddCategoryData("MAT", "geometria", "matematika");
		this.AddCategoryData("MAT", "logika", "matematika");
		this.AddCategoryData("MAT", "valszam", "matematika");
		this.AddCategoryData("TCH", "energia", "gazdasag");
		this.AddCategoryData("TCH", "gyartas", "gazdasag");
		this.AddCategoryData("TCH", "kozlekedes", "kozlekedes");
		this.AddCategoryData("TER", "elovilag", "elovilag");
		this.AddCategoryData("TER", "tajekozodas", "technika");
		this.AddCategoryData("TER", "testunk", "elovilag");
		this.AddCategoryData("TOR", "kozepkor", "kozepkor");
		this.AddCategoryData("TOR", "modernkor", "modernkor");
		this.AddCategoryData("TOR", "okor", "okor");
		this.AddCategoryData("TOR", "oskor", "oskor");
		this.AddCategoryData("TOR", "ujkor", "ujkor");
		this.AddCategoryData("VIZ", "kozepkor", "kozepkor");
		this.AddCategoryData("VIZ", "modernkor", "modernkor");
		this.AddCategoryData("VIZ", "okor", "okor");
		this.AddCategoryData("VIZ", "oskor", "oskor");
		this.AddCategoryData("VIZ", "ujkor", "ujkor");
	}
	
	public virtual void Main()
	{
	}
}
