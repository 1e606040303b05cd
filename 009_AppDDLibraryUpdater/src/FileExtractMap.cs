/*
 * Holds one source path and the target path paired with it; as a struct it is copied by value, and
 * a default instance has both paths null.
 */
using System;


using SelreFen.IO;
using SelreFen.IO.Zip;
using SelreFen.OS;
using SelreFen.IO.Profile;

namespace App.DDLibraryUpdater
{
	public struct FileExtractMap
	{
		private String _TargetPath;
		private String _SourcePath;

		public String TargetPath
		{
			set
			{
				this._TargetPath = value;
			}
			get
			{
				return this._TargetPath;
			}
		}

		public String SourcePath
		{
			set
			{
				this._SourcePath = value;
			}
			get
			{
				return this._SourcePath;
			}
		}
	}
}
