using UnityEngine;

[System.Serializable]
public class RenderPlayerModeGroup
{
	public RenderPlayerModeGroups	group = RenderPlayerModeGroups.Unset;
	public RenderPlayerMode[] 		modes = new RenderPlayerMode[0];

	public RenderPlayerModeGroup(RenderPlayerModeGroups group, RenderPlayerMode[] modes)
	{
		this.group = group;
		this.modes = modes;
	}

	/// <summary>
	/// The table lives in code and is not serialized, so edits take effect only after a rebuild.
	/// </summary>
	[System.NonSerialized]
	public static RenderPlayerModeGroup[] renderPlayerModeGroups = new RenderPlayerModeGroup[]
	{
		new RenderPlayerModeGroup(RenderPlayerModeGroups.All, new RenderPlayerMode[]
		                   {
								RenderPlayerMode.Development_Android, 
		                   		RenderPlayerMode.TelriLia_Android, 
		                   		RenderPlayerMode.GalvoDex_Android, 
		                   		
								RenderPlayerMode.Development_Ios,
		                   		RenderPlayerMode.TelriLia_Ios,
		                   		RenderPlayerMode.GalvoDex_Ios,

								RenderPlayerMode.Development_Windows,
		                   		RenderPlayerMode.TelriLia_Windows,
		                   		RenderPlayerMode.GalvoDex_Windows,
								
		                   		RenderPlayerMode.GalvoDex_Mac,
		                   		RenderPlayerMode.Development_Mac
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Android, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.TelriLia_Android,
		                                            	RenderPlayerMode.GalvoDex_Android,
		                                            	RenderPlayerMode.Development_Android
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Ios, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.TelriLia_Ios,
		                                            	RenderPlayerMode.GalvoDex_Ios,
		                                            	RenderPlayerMode.Development_Ios
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Windows, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.TelriLia_Windows,
		                                            	RenderPlayerMode.GalvoDex_Windows,
		                                            	RenderPlayerMode.Development_Windows
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Linux, new RenderPlayerMode[]
		                                            { 
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Mac, new RenderPlayerMode[]
		                                            { 
		                                           		RenderPlayerMode.GalvoDex_Mac,
		                                            	RenderPlayerMode.Development_Mac
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.Development, new RenderPlayerMode[]
		                                            { 
		                                            	RenderPlayerMode.Development_Android,
		                                            	RenderPlayerMode.Development_Ios,
		                                            	RenderPlayerMode.Development_Windows,
		                                            	RenderPlayerMode.Development_Mac
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.TelriLia, new RenderPlayerMode[]
		                          { 
		                          	RenderPlayerMode.TelriLia_Android,
		                          	RenderPlayerMode.TelriLia_Ios,
		                          	RenderPlayerMode.TelriLia_Windows,
		}),
		new RenderPlayerModeGroup(RenderPlayerModeGroups.GalvoDex, new RenderPlayerMode[]
		                          { 
		                          	RenderPlayerMode.GalvoDex_Android,
		                          	RenderPlayerMode.GalvoDex_Ios,
		                          	RenderPlayerMode.GalvoDex_Windows,
		                          	RenderPlayerMode.GalvoDex_Mac,
		})
	};

	/// <summary>
	/// Returns the shared array itself, so a caller that writes to it changes the table. An unknown
	/// group gets a new empty array.
	/// </summary>
	public static RenderPlayerMode[] GetModes(RenderPlayerModeGroups group)
	{
		for (int i = 0; i < renderPlayerModeGroups.Length; i++)
			if(group == renderPlayerModeGroups[i].group)
				return renderPlayerModeGroups[i].modes;

		return new RenderPlayerMode[0];
	}
}
