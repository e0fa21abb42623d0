/*
 * Holds a fixed list of device identifier strings under the AdMob name, kept in one public static
 * array that other code reads directly; the class itself has no behavior.
 */
using UnityEngine;

namespace Dordevel
{
    class DordevelTestDevices
    {
        /// <summary>
        /// The array is shared and writable, so any change made through this field is seen by every
        /// reader for the rest of the process.
        /// </summary>
        public static string[] AdmobTestDevices = new string[]
        {
            "2C776EA4B360D69CCC61B0972F5E4FBB",
            "C12E59C59C90F5691BCBAB7B0072983B",
            "7463B4D15C33FB867D1DF1AC1D8CB631",
            "E416A111A126C006457529B985CA2552",
            "9E933FF551F5279C46DE60F33ECAD13B",
            "24E4D74A2D93AA88B04DB44371796700",
            "F3210EB01377AC11443280973C52A846",
            "9F3E704D398921427AE04F05066F1178",
            "0C585585D413B2CA49168FCF39E0D597",
            "17A7E99A3F734ACF7C011C09A2681509",
            "0F5A907128A3D769F54202C312F3D33E",
            "1B9830B6F0425A2279FCBC068E2D078B",
            "8818551592cab07f43a517413fdea20d"
        };
    }
}
