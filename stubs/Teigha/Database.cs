// Stand-in for the Teigha drawing library: it writes ASCII DXF, not binary DWG.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Teigha.DatabaseServices
{
	internal class Database
	{
		public List<double[]> Faces = new List<double[]>();

		public void SaveAs(string path)
		{
			StringBuilder text = new StringBuilder("0\nSECTION\n2\nENTITIES\n");
			foreach (double[] face in Faces)
			{
				text.Append("0\n3DFACE\n8\n0\n");
				// A 3DFACE has four corners, so a triangle repeats its third.
				for (int i = 0; i < 12; i++)
				{
					text.AppendFormat(CultureInfo.InvariantCulture, "{0}\n{1}\n", 10 * (i % 3 + 1) + i / 3, face[System.Math.Min(i, 6 + i % 3)]);
				}
			}
			File.WriteAllText(path, text.Append("0\nENDSEC\n0\nEOF\n").ToString());
		}
	}
}
