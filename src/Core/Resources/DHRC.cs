using System.Collections.Generic;
using System.IO;
using DotaHIT.Tga;

using System.Text.RegularExpressions;
using System.Drawing;
using System.Runtime.CompilerServices;
using DotaHIT.DatabaseModel.DataTypes;
using DotaHIT.Jass.Native.Types;


namespace DotaHIT.Core.Resources
{
	/// <summary>
	/// Resource container that opens mpq archives and caches the files, images and merged files taken from them.
	/// </summary>
	public class DHRC
	{
		//////////////////////////////////////////////////////////////////////////////////////////////
		// Public Static Members

		#region Public Static Members

		/// <summary>
		/// Shared cache of Regex objects, keyed by pattern.
		/// </summary>
		public static Dictionary<string, Regex> RegexCache = new Dictionary<string, Regex>();

		/// <summary>
		/// Default resource container that uses the official warcraft 3 base files.
		/// </summary>
		public static readonly DHRC Base = new DHRC(false);

		/// <summary>
		/// Default resource container that uses the official warcraft 3 base files and custom resources.
		/// </summary>
		public static readonly DHRC Default = new DHRC();

		#endregion

		#region Static Constructor

		/// <summary>
		/// Forces the settings file to load before any container is built, since DHCFG reads it in
		/// its own static constructor.
		/// </summary>
		static DHRC()
		{
			DHCFG.WakeUp();
		}

		#endregion

		//////////////////////////////////////////////////////////////////////////////////////////////
		// Public Static Methods

		#region Public Static Methods

		public static void WakeUpKnow()
		{
			// Each WakeUp call only triggers the static initialization of that knowledge class, so
			// the order here is the order in which they load.
			DotaHIT.DatabaseModel.DataTypes.FieldsKnowledge.WakeUp();
			RecordsKnowledge.WakeUp();

			DotaHIT.DatabaseModel.Abilities.DbAbilitiesKnowledge.WakeUp();
		}



		#endregion

		//////////////////////////////////////////////////////////////////////////////////////////////
		// Public Members

		#region Public Members

		public DHMpqArchiveCollection mpqCollection = new DHMpqArchiveCollection();
		/// <summary>
		/// Keys are filenames exactly as passed in, so the same file asked for with different
		/// casing or slashes is cached twice.
		/// </summary>
		public Dictionary<string, Bitmap> dhImages = new Dictionary<string, Bitmap>();
		/// <summary>
		/// Also holds null-file results, so a missing file is searched for only once until Reset or
		/// Clear.
		/// </summary>
		public Dictionary<string, DHMpqFile> dhFiles = new Dictionary<string, DHMpqFile>();
		public Dictionary<string, HabPropertiesCollection> dhMergedFiles = new Dictionary<string, HabPropertiesCollection>();

		/// <summary>
		/// If not in cache, attempts to load missing blp resource from these archives.
		/// </summary>
		protected bool useBase = true;
		
		#endregion

		//////////////////////////////////////////////////////////////////////////////////////////////
		// Constructors

		#region Constructors

		public DHRC()
		{			
		}

		#endregion
		//////////////////////////////////////////////////////////////////////////////////////////////
		// Constructors

		#region Constructors

		public DHRC(bool useBase)
		{
			this.useBase = useBase;
		}

		#endregion

        //////////////////////////////////////////////////////////////////////////////////////////////
        // Public Methods

        #region Public Methods

        /// <summary>
        /// Clears opened archives, images and other cache.
        /// </summary>
        public void Clear()
        {
            // Archives are closed before the collection is emptied; Reset then drops cached files
            // that still point into them.
            foreach (DHMpqArchive mpq in this.mpqCollection)
                mpq.Close();
            this.mpqCollection.Clear();
            this.Reset();
        }
        /// <summary>
        /// Resets cache without closing the archives.
        /// </summary>
        public void Reset()
        {
            this.dhImages.Clear();
            this.dhFiles.Clear();
            this.dhMergedFiles.Clear();
        }
        /// <summary>
        /// Opens a new archive. If already loaded, does nothing and returns that match.
        /// </summary>
        /// <param name="filename">Filename of the archive</param>
        /// <returns>The match.</returns>
        public DHMpqArchive OpenArchive(string filename)
        {
            // Reuses an archive already open under this name, so a second priority passed for the
            // same name is ignored.
            DHMpqArchive mpq = this.mpqCollection[filename];
            if (mpq == null)
            {
                mpq = new DHMpqArchive(filename);
                // Archives that failed to open are still returned to the caller but never added to
                // the collection.
                if (!mpq.IsNull)
                    this.mpqCollection.Add(mpq);
            }
            return mpq;
        }
        /// <summary>
        /// Opens a new archive. If already loaded, does nothing and returns that match.
        /// </summary>
        /// <param name="filename">Filename of the archive</param>
        /// <param name="priority">The priority of the archive.</param>
        /// <returns>The match.</returns>
        public DHMpqArchive OpenArchive(string filename, uint priority)
        {
            DHMpqArchive mpq = this.mpqCollection[filename];
            if (mpq == null)
            {
                mpq = new DHMpqArchive(filename, priority);
                if (!mpq.IsNull)
                    this.mpqCollection.Add(mpq);
            }
            return mpq;
        }
        /// <summary>
        /// Closes an opened archive.
        /// </summary>
        /// <param name="filename">The name of the archive to be closed.</param>
        public void CloseArchive(string filename)
        {
            DHMpqArchive mpq = this.mpqCollection[filename];
            if (mpq != null)
            {
                mpq.Close();
                this.mpqCollection.Remove(mpq);
            }
        }
        /// <summary>
        /// Closes an opened archive.
        /// </summary>
        /// <param name="mpq">The archive to be closed.</param>
        public void CloseArchive(DHMpqArchive mpq)
        {
            if (mpq != null)
            {
                mpq.Close();
                this.mpqCollection.Remove(mpq);
            }
        }
        /// <summary>
        /// Loads a new or cached Bitmap based on the TGA image associated with the specified filename.
        /// </summary>
        /// <param name="filename">The name of the TGA image to use</param>
        /// <returns>The loaded Bitmap</returns>
		public Bitmap GetTgaImage(string filename)
		{
			DHMpqFile mpqFile = GetFile(filename);
			if (!mpqFile.IsNull)
				return TgaLoader.BitmapFromTga(mpqFile.GetStream());
			return null;
		}
        /// <summary>
        /// Loads a new or cached Bitmap based on the image associated with the specified filename.
        /// </summary>
        /// <param name="filename">The name of the image to use</param>
        /// <returns>The loaded Bitmap</returns>
        public Bitmap GetImage(string filename)
        {
            return GetImage(filename, System.Drawing.Imaging.PixelFormat.Undefined);
        }
        /// <summary>
        /// Loads a new or cached Bitmap based on the image associated with the specified filename.
        /// </summary>
        /// <param name="filename">The name of the image to use</param>
        /// <param name="pf">The pixel format for the bitmap</param>
        /// <returns>The loaded Bitmap</returns>
        public Bitmap GetImage(string filename, System.Drawing.Imaging.PixelFormat pf)
        {
            if (string.IsNullOrEmpty(filename))
                return null;
            else
            {
                Bitmap bitmap;
                if (dhImages.TryGetValue(filename, out bitmap))
                    return bitmap;
                else
                {
                    DHMpqFile datafile = GetFile(filename, false);
                    if (!(datafile.IsNull))
                    {
                        // A .tga file is decoded as TGA, every other file found here as BLP.
                        bitmap = string.Equals(Path.GetExtension(filename), ".tga", System.StringComparison.OrdinalIgnoreCase)
                            ? TgaLoader.BitmapFromTga(datafile.GetStream())
                            : BlpLib.BlpLibWrapper.BlpToBitmap(datafile.GetStream(), pf);
                        dhImages.Add(filename, bitmap);
                        return bitmap;
                    }
                    else
                    {
                        switch (Path.GetExtension(filename))
                        {
                            case ".tga":
                            case "":
                                // A missing .tga or extensionless name is retried as .blp; a hit
                                // is cached under the .blp name only, not under the name asked
                                // for.
                                bitmap = GetImage(Path.ChangeExtension(filename, ".blp"), pf);
                                if (bitmap != null)
                                    return bitmap;
                                break;
                        }
                        if (useBase)
                            bitmap = Base.GetImage(filename, pf);
                        // A failed lookup caches null as well, so later calls return null at once
                        // instead of searching again.
                        dhImages.Add(filename, bitmap);
                        return bitmap;
                    }
                }
            }
        }
        public DHMpqFile GetImageFile(string filename)
        {
            DHMpqFile datafile = GetFile(filename, false);
            if (!(datafile.IsNull))
                return datafile;
            else
            {
                switch (Path.GetExtension(filename))
                {
                    case ".tga":
                    case "":
                        // Same .tga or extensionless to .blp fallback as GetImage, but without
                        // asking Base.
                        return GetImageFile(Path.ChangeExtension(filename, ".blp"));
                }
                return datafile;
            }
        }
        public DHMpqFile GetFile(string filename)
        {
            return GetFile(filename, true);
        }
        /// <summary>
        /// With canCache false the result is not stored here, although Base may still cache it when
        /// it is the one that answers.
        /// </summary>
        public DHMpqFile GetFile(string filename, bool canCache)
        {
            DHMpqFile result;
            if (this.dhFiles.TryGetValue(filename, out result))
                return result;
            else
            {
                // peform the search in the archives in the added order
                MpqReader.MpqHash hashEntry;
                // The first archive in collection order that holds the file wins.
                foreach(DHMpqArchive mpq in mpqCollection)
                    if ((hashEntry = mpq.MpqHandle.GetHashEntry(filename)).IsValid)
                    {
                        result = new DHMpqFile(mpq, hashEntry, filename);
						if (canCache) dhFiles.Add(filename, result);
						return result;
                    }
                if (useBase)
                    result = Base.GetFile(filename, canCache);
                else
                    result = new DHMpqFile(null, filename);
				
				
				if (canCache) dhFiles.Add(filename, result);
				return result;
            }
        }
        /// <summary>
        /// Returns file by associating a filename to one or more data sources.
        /// </summary>
        /// <param name="filename">The name of the file to get</param>
        /// <returns>A list of buffers associated with the filename.</returns>
        /// <seealso cref="GetFile(string)"/>
        public List<DHMpqFile> GetFiles(string filename)
        {
            List<DHMpqFile> resultList = new List<DHMpqFile>();
            List<DHMpqArchive> collection = null;
            //if using base, make sure the base is being put after the user file.
            if (this.useBase)
            {
                // This container's archives come first and Base's after them, so the merge in
                // GetMergedFiles lets Base data be merged in last.
                collection = new List<DHMpqArchive>(this.mpqCollection);
                collection.AddRange(Base.mpqCollection);
            }
            else
                collection = this.mpqCollection;

            foreach (DHMpqArchive mpq in collection)
            {
                // Searches each archive directly and ignores the dhFiles cache.
                DHMpqFile file = new DHMpqFile(mpq, filename);
                if (!file.IsNull)
                    resultList.Add(file);
            }
            
            return resultList;
        }
        /// <summary>
        /// Returns the merged contents of all files with the specified name.
        /// </summary>
        /// <param name="filename">The name of the files to merge</param>
        /// <returns>The merged properties collection.</returns>
		public HabPropertiesCollection GetMergedFiles(string filename)
		{
			HabPropertiesCollection hpcResult;
			if (dhMergedFiles.TryGetValue(filename, out hpcResult))
				return hpcResult;
			else
			{
				// Use the default implementation, or the result would leave out
				// files that came form the base only.
				// We only cache the merged file, because the result from 
				// the original GetFiles() may be outdated.
				// (GetFiles does not cache files over here.)
				List<DHMpqFile> resultList = Default.GetFiles(filename);

				hpcResult = new HabPropertiesCollection();
				foreach (DHMpqFile resultFile in resultList)
				{
					HabPropertiesCollection hpcPart = resultFile.read_hpc();
					// Parts are merged in GetFiles order: this container's archives, then Base's.
					hpcResult.Merge(hpcPart);
				}
				dhMergedFiles.Add(filename, hpcResult);
				return hpcResult;
			}
		}
        #endregion

		//////////////////////////////////////////////////////////////////////////////////////////////
		// Public Methods

		#region Public Methods

		/// <summary>
		/// Returns the cached Regex object for a given pattern and options if available, otherwise caches a new Regex.
		/// </summary>
		/// <param name="pattern">Pattern for the Regex</param>
		/// <param name="caseSensitive">Whether the Regex is case sensitive</param>
		/// <param name="compiled">Whether the Regex is compiled.</param>
		/// <returns>Regex instance for the desired pattern</returns>
		/// <seealso cref="System.Text.RegularExpressions.RegexOptions"/>
		/// <seealso cref="System.Text.RegularExpressions.RegexOptions.Compiled"/>
		public static Regex GetRegex(string pattern, bool caseSensitive, bool compiled)
		{
			Regex regex;
			RegexOptions options = (caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase) | (compiled ? RegexOptions.Compiled : RegexOptions.None);
			// The cache holds one Regex per pattern: one built with other options is replaced.
			if (!RegexCache.TryGetValue(pattern, out regex) || regex.Options != options)
			{
				regex = new Regex(pattern, options);
				// The dictionary has no locking, so concurrent first calls for one pattern can
				// race on it.
				RegexCache[pattern] = regex;
			}
			
			return regex;
		}/// <summary>
		 /// Returns the cached Regex object for a given pattern if available, otherwise caches a new Regex.
		 /// Case sensitive, not compiled.
		 /// </summary>
		 /// <param name="pattern">Pattern for the Regex</param>		
		 /// <returns>Regex instance for the desired pattern</returns>
		 /// <seealso cref="System.Text.RegularExpressions.RegexOptions"/>		
		 /// <seealso cref="System.Text.RegularExpressions.RegexOptions.Compiled"/>
		public static Regex GetRegex(string pattern)
		{
			return GetRegex(pattern, true, false);
		}
		#endregion
	}
}
