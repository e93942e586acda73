/*
 * Static table that maps each platform or build group to the render player modes it contains.
 * GetModes scans the table in order and returns the modes array of the first entry whose group
 * matches. When no entry matches, as for Unset, it returns a new empty array rather than null. A
 * match returns the table's own array, so a caller that edits it changes the table for every later
 * caller. The Linux group has no modes. ValdatroWeb_Linux appears only in the ValdatroWeb group,
 * not in All, and there is no Mac mode in the ValdatroBook group.
 */
using UnityEngine;

[System.Serializable]
public class RenderPlayerModeGroup
{
	/// <summary>
	/// Field defaults apply only if the fields are filled without the constructor, giving Unset and
	/// an empty mode list.
	/// </summary>
	public RenderPlayerModeGroups	group = RenderPlayerModeGroups.Unset;
	public RenderPlayerMode[] 		modes = new RenderPlayerMode[0];

	public RenderPlayerModeGroup(RenderPlayerModeGroups group, RenderPlayerMode[] modes)
	{
		this.group = group;
		this.modes = modes;
	}

	[System.NonSerialized]
	public static RenderPlayerModeGroup[] renderPlayerModeGroups = new RenderPlayerModeGroup[]
	{
		new RenderPlayerModeGroup(RenderPlayerModeGroups.All, new RenderPlayerMode[]
		                   {
								RenderPlayerMode.Development_Android, 
		                   		RenderPlayerMode.ValdatroBook_Android, 
		                   		RenderPlayerMode.ValdatroWeb_Android, 
		                   		
								RenderPlayerMode.Development_Ios,
		                   		RenderPlayerMode.ValdatroBook_Ios,
		                   		RenderPlayerMode.ValdatroWeb_Ios,

								RenderPlayerMode.Development_Windows,
		                   		RenderPlayerMode.ValdatroBook_Windows,
		                   		RenderPlayerMode.ValdatroWeb_Windows,
								
		                   		RenderPlayerMode.ValdatroWeb_Mac,
		                   		RenderPlayerMode.Development_Mac
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Android, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.ValdatroBook_Android,
		                                            	RenderPlayerMode.ValdatroWeb_Android,
		                                            	RenderPlayerMode.Development_Android
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Ios, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.ValdatroBook_Ios,
		                                            	RenderPlayerMode.ValdatroWeb_Ios,
		                                            	RenderPlayerMode.Development_Ios
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Windows, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.ValdatroBook_Windows,
		                                            	RenderPlayerMode.ValdatroWeb_Windows,
		                                            	RenderPlayerMode.Development_Windows
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Linux, new RenderPlayerMode[]
		                                            { 
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Mac, new RenderPlayerMode[]
		                                            { 
		                                           		RenderPlayerMode.ValdatroWeb_Mac,
		                                            	RenderPlayerMode.Development_Mac
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Development, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.Development_Android,
		                                            	RenderPlayerMode.Development_Ios,
		                                            	RenderPlayerMode.Development_Windows,
		                                            	RenderPlayerMode.Development_Mac
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.ValdatroBook, new RenderPlayerMode[]
		                          { 
		                          	RenderPlayerMode.ValdatroBook_Android,
		                          	RenderPlayerMode.ValdatroBook_Ios,
		                          	RenderPlayerMode.ValdatroBook_Windows,
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.ValdatroWeb, new RenderPlayerMode[]
		                          { 
		                          	RenderPlayerMode.ValdatroWeb_Android,
		                          	RenderPlayerMode.ValdatroWeb_Ios,
		                          	RenderPlayerMode.ValdatroWeb_Windows,
		                          	RenderPlayerMode.ValdatroWeb_Mac,
		                          	RenderPlayerMode.ValdatroWeb_Linux,
		})
	};

	public static RenderPlayerMode[] GetModes(RenderPlayerModeGroups group)
	{
		for (int i = 0; i < renderPlayerModeGroups.Length; i++)
			if(group == renderPlayerModeGroups[i].group)
				return renderPlayerModeGroups[i].modes;

		// Callers can iterate the result without a null check.
		return new RenderPlayerMode[0];
	}
}
