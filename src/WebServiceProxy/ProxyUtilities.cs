using System;
using System.Collections.Generic;
using System.IO;
using KWSClasses;

namespace WebServiceProxy
{
    public static class ProxyUtilities
    {
        // A word list or voice engine is stored under the name of its file, without folder and extension.
        public static string BlobNameFromPath(string i_Path)
        {
            return Path.GetFileNameWithoutExtension(i_Path);
        }

        // One data point a row: the row's first string is the action, the rest are its arguments.
        public static KWSDataPoint[] ToKWSLogDataPointArray(List<List<string>> i_DataPoints)
        {
            if (i_DataPoints == null)
                return null;

            KWSDataPoint[] ret = new KWSDataPoint[i_DataPoints.Count];
            for (int i = 0; i < ret.Length; i++)
            {
                List<string> row = i_DataPoints[i];
                ret[i] = new KWSDataPoint
                {
                    DataPointID = Guid.NewGuid().ToString(),
                    Action = row[0],
                    Arguments = row.GetRange(1, row.Count - 1),
                    TheTime = DateTime.Now
                };
            }
            return ret;
        }
    }
}
