/*
 * Turns display enum values (output technology, rotation, color format, topology) into text labels
 * through four independent static switch methods. They share no state and need no call order. Any
 * value without a case, such as an integer cast to the enum, yields an empty string.
 */
using System;

namespace Solvimex.Display.Type
{

public class OutputType
{
	public static string
	GetOutputTypeString(OutputTechnology t)
	{
		string name;
		switch (t)
		{
		// Labels do not always match the enum member names: INTERNAL reads as "LCD" and HD15 as
		// "RGB".
		case OutputTechnology.INTERNAL: name = "LCD"; break; 
		case OutputTechnology.HD15: name = "RGB"; break; 
		case OutputTechnology.SVIDEO: name = "SVIDEO"; break; 
		case OutputTechnology.COMPOSITE_VIDEO: name = "COMPOSITE_VIDEO"; break; 
		case OutputTechnology.COMPONENT_VIDEO: name = "COMPONENT_VIDEO"; break; 
		case OutputTechnology.DVI: name = "DVI"; break; 
		case OutputTechnology.HDMI: name = "HDMI"; break; 
		case OutputTechnology.LVDS: name = "LVDS"; break; 
		case OutputTechnology.D_JPN: name = "D_JPN"; break; 
		case OutputTechnology.SDI: name = "SDI"; break; 
		// External and embedded DisplayPort share one label, so the returned string alone cannot
		// tell them apart.
		case OutputTechnology.DISPLAYPORT_EXTERNAL: name = "DisplayPort"; break; 
		case OutputTechnology.DISPLAYPORT_EMBEDDED: name = "DisplayPort"; break; 
		case OutputTechnology.UDI_EXTERNAL: name = "UDI_EXTERNAL"; break; 
		case OutputTechnology.UDI_EMBEDDED: name = "UDI_EMBEDDED"; break; 
		case OutputTechnology.SDTVDONGLE: name = "SDTVDONGLE"; break; 
		case OutputTechnology.Unknown: name = "UNKNOWN"; break; 
		// This differs from the Unknown case above, which returns "UNKNOWN", because an unlisted
		// value returns an empty string.
		default: name = ""; break;
		}
		return (name);
	}


	public static string
	GetRotationString(Rotation r)
	{
		string name;
		switch (r)
		{
		// Idintify maps to "IDENTITY" and keeps a label separate from Rotate0.
		case Rotation.Idintify: name = "IDENTITY"; break; 
		case Rotation.Rotate0: name = "ROTATE0"; break; 
		case Rotation.Rotate90: name = "ROTATE90"; break; 
		case Rotation.Rotate180: name = "ROTATE180"; break; 
		case Rotation.Rotate270: name = "ROTATE270"; break; 
		default: name = ""; break;
		}
		return (name);
	}


	public static string
	GetColorString(ColorFormat c)
	{
		string name;
		switch (c)
		{
		// Casing differs from GetOutputTypeString, since here Unknown reads as "Unknown" rather
		// than "UNKNOWN".
		case ColorFormat.Unknown: name = "Unknown"; break;
		case ColorFormat._8bpp:   name = "8bpp";    break;
		case ColorFormat._16bpp:  name = "16bpp";   break;
		case ColorFormat._24bpp:  name = "24bpp";   break;
		case ColorFormat._32bpp:  name = "32bpp";   break;
		default: name = ""; break;
		}
		return (name);
	}


	public static string
	GetTopologyString(Topology id)
	{
		string name;
		switch (id)
		{
		// Single_External reads as "External", and Extend reads as "Extend Desktop".
		case Topology.Single_External:  name = "External";       break;
		case Topology.Clone:            name = "Clone";          break;
		case Topology.Extend:           name = "Extend Desktop"; break;
		case Topology.Swap12:           name = "Swap12";         break;
		case Topology.Twin:             name = "Twin";           break;
		case Topology.Zoom:             name = "Zoom";           break;
		case Topology.Single:           name = "Single";         break;
		default: name = ""; break;
		}
		return (name);
	}
};
}
