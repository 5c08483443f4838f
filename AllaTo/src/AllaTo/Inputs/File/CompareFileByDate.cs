/*
 * Orders file paths by the creation time of the files they name, for sorting through the
 * non-generic IComparer.
 */
using System;
using System.Collections;
using System.IO;


namespace AllaTo.Inputs.File
{
    public class CompareFileByDate : IComparer
    {
        public CompareFileByDate()
        {
        }

        #region IComparer Members

        /// <summary>
        /// Both arguments must be path strings; any other type makes the cast throw.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            FileInfo fileX = new FileInfo((string)x);
            FileInfo fileY = new FileInfo((string)y);

            DateTime xCreated = fileX.CreationTime;
            DateTime yCreated = fileY.CreationTime;

            // Negative when x was created before y, zero when both times are equal.
            return DateTime.Compare(xCreated, yCreated);
        }

        #endregion
    }
}
