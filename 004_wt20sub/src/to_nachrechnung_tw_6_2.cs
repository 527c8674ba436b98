using ns_tools;
using System;

namespace ns_wt20
{
    /// <summary>
    /// Nachrechnung nach TW 6: das segmentweise Verfahren von to_tw_dim1, die Segmente je Rohrreihe verdoppelt, bis sich der
    /// Wärmestrom um weniger als Genauigkeit ändert; Anz_Segmente_ist und Segmentfaktor_ist geben die letzte Teilung an.
    /// </summary>
    public class to_nachrechnung_tw_6_2
    {
        public const double Genauigkeit = 0.002;
        public const int Segmentfaktor_max = 16;

        /// <summary>
        /// Starts with at least one segment and always runs one calculation. Each further pass
        /// doubles Segmentfaktor_ist until it reaches Segmentfaktor_max or the heat flow changes by
        /// no more than Genauigkeit.
        /// </summary>
        public static to_tw_dim1.WT_Daten WT_Nachrechnung_1(to_tw_dim1.WT_Daten WT, to_tw_dim1.Randbedingungen RB)
        {
            WT.Segmentfaktor_min = Math.Max(1, WT.Segmentfaktor_min);
            WT = to_tw_dim1.WT_Nachrechnung(WT, RB);

            while (WT.Segmentfaktor_ist < Segmentfaktor_max)
            {
                Dim Q_dot_grob = WT.Q_dot_ges;
                WT.Segmentfaktor_min = 2 * WT.Segmentfaktor_ist;
                WT = to_tw_dim1.WT_Nachrechnung(WT, RB);
                // This is a relative check. For example, 1000 W against 1001.5 W differs by 1.5 W,
                // which is within the 2 W allowed, so the loop stops.
                if (Dim_tools.abs(WT.Q_dot_ges - Q_dot_grob) <= Genauigkeit * Dim_tools.abs(WT.Q_dot_ges))
                    break;
            }

            return WT;
        }
    }
}
