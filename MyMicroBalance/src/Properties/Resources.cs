/*
 * Gives typed access to the images embedded as MyMicroBalance.Properties.Resources. A single
 * ResourceManager is created on first use and shared by every image property. Each property passes
 * its resource name and the optional Culture to GetObject and casts the result to Bitmap. Setting
 * Culture changes the lookup for every later read.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace MyMicroBalance.Properties
{
	/// <summary>
	/// The images of Resources.resx (blank placeholders), read by name.
	/// </summary>
	internal class Resources
	{
		/// <summary>
		/// Stays null until ResourceManager is first read and is then reused for all lookups.
		/// </summary>
		private static ResourceManager resourceMan;
		/// <summary>
		/// Null by default; GetObject then uses the current UI culture.
		/// </summary>
		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// Lazy creation means the manager is built on the first image read, not when the
				// class loads.
				if (resourceMan == null)
				{
					// The base name must match the manifest resource name in this assembly; if it
					// does not, GetObject throws MissingManifestResourceException on the first
					// read.
					resourceMan = new ResourceManager("MyMicroBalance.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// A value set here applies to all later image reads, and null returns to the current UI
		/// culture.
		/// </summary>
		internal static CultureInfo Culture { get { return resourceCulture; } set { resourceCulture = value; } }

		/// <summary>
		/// The string given to GetObject selects the image, not the property name. A name that the
		/// resource set lacks gives null, and a resource that is not an image makes the cast throw
		/// InvalidCastException.
		/// </summary>
		internal static Bitmap MyMicroBalance_Logo { get { return (Bitmap)ResourceManager.GetObject("MyMicroBalance_Logo", resourceCulture); } }
		internal static Bitmap MyMicroBalance_Logo_2011_trans_small_w { get { return (Bitmap)ResourceManager.GetObject("MyMicroBalance_Logo_2011_trans_small_w", resourceCulture); } }
		/// <summary>
		/// Most images come in pairs whose names differ only by a trailing w, and each property
		/// reads exactly the name written in its own string.
		/// </summary>
		internal static Bitmap icons8_add_new_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_add_new_32", resourceCulture); } }
		internal static Bitmap icons8_add_new_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_add_new_32w", resourceCulture); } }
		internal static Bitmap icons8_ausgefuellte_checkbox_24 { get { return (Bitmap)ResourceManager.GetObject("icons8_ausgefuellte_checkbox_24", resourceCulture); } }
		internal static Bitmap icons8_ausgefuellte_checkbox_24w { get { return (Bitmap)ResourceManager.GetObject("icons8_ausgefuellte_checkbox_24w", resourceCulture); } }
		internal static Bitmap icons8_balkendiagramm_16_ea { get { return (Bitmap)ResourceManager.GetObject("icons8_balkendiagramm_16_ea", resourceCulture); } }
		internal static Bitmap icons8_balkendiagramm_16_gruppen { get { return (Bitmap)ResourceManager.GetObject("icons8_balkendiagramm_16_gruppen", resourceCulture); } }
		internal static Bitmap icons8_balkendiagramm_16_gruppen_quer { get { return (Bitmap)ResourceManager.GetObject("icons8_balkendiagramm_16_gruppen_quer", resourceCulture); } }
		internal static Bitmap icons8_calculator_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_calculator_32", resourceCulture); } }
		internal static Bitmap icons8_calculator_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_calculator_32w", resourceCulture); } }
		internal static Bitmap icons8_eigenschaft_bearbeiten_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_eigenschaft_bearbeiten_32", resourceCulture); } }
		internal static Bitmap icons8_eigenschaft_bearbeiten_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_eigenschaft_bearbeiten_32w", resourceCulture); } }
		internal static Bitmap icons8_eingekreist_links_2_24 { get { return (Bitmap)ResourceManager.GetObject("icons8_eingekreist_links_2_24", resourceCulture); } }
		internal static Bitmap icons8_eingekreist_links_2_24w { get { return (Bitmap)ResourceManager.GetObject("icons8_eingekreist_links_2_24w", resourceCulture); } }
		internal static Bitmap icons8_eingekreist_rechts_2_24 { get { return (Bitmap)ResourceManager.GetObject("icons8_eingekreist_rechts_2_24", resourceCulture); } }
		internal static Bitmap icons8_eingekreist_rechts_2_24w { get { return (Bitmap)ResourceManager.GetObject("icons8_eingekreist_rechts_2_24w", resourceCulture); } }
		/// <summary>
		/// The key contains ß and is matched as an exact string, so the resource entry must be
		/// spelled with the same character.
		/// </summary>
		internal static Bitmap icons8_fenster_schließen_24 { get { return (Bitmap)ResourceManager.GetObject("icons8_fenster_schließen_24", resourceCulture); } }
		internal static Bitmap icons8_fenster_schließen_24w { get { return (Bitmap)ResourceManager.GetObject("icons8_fenster_schließen_24w", resourceCulture); } }
		internal static Bitmap icons8_filter_16 { get { return (Bitmap)ResourceManager.GetObject("icons8_filter_16", resourceCulture); } }
		internal static Bitmap icons8_kreisdiagramm_16 { get { return (Bitmap)ResourceManager.GetObject("icons8_kreisdiagramm_16", resourceCulture); } }
		internal static Bitmap icons8_liniendiagramm_16 { get { return (Bitmap)ResourceManager.GetObject("icons8_liniendiagramm_16", resourceCulture); } }
		internal static Bitmap icons8_muell_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_muell_32", resourceCulture); } }
		internal static Bitmap icons8_muell_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_muell_32w", resourceCulture); } }
		/// <summary>
		/// As with the ß key, this key's ö must match the resource entry exactly.
		/// </summary>
		internal static Bitmap icons8_ordner_öffnen_24 { get { return (Bitmap)ResourceManager.GetObject("icons8_ordner_öffnen_24", resourceCulture); } }
		internal static Bitmap icons8_ordner_öffnen_24w { get { return (Bitmap)ResourceManager.GetObject("icons8_ordner_öffnen_24w", resourceCulture); } }
		internal static Bitmap icons8_reduce_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_reduce_32", resourceCulture); } }
		internal static Bitmap icons8_reduce_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_reduce_32w", resourceCulture); } }
		internal static Bitmap icons8_shutdown_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_shutdown_32", resourceCulture); } }
		internal static Bitmap icons8_shutdown_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_shutdown_32w", resourceCulture); } }
		/// <summary>
		/// Renaming an entry in the resource file needs the matching string here changed as well,
		/// or the property returns null.
		/// </summary>
		internal static Bitmap icons8_speichern_32 { get { return (Bitmap)ResourceManager.GetObject("icons8_speichern_32", resourceCulture); } }
		internal static Bitmap icons8_speichern_32w { get { return (Bitmap)ResourceManager.GetObject("icons8_speichern_32w", resourceCulture); } }
	}
}
