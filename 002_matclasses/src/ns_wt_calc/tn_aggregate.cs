namespace ns_wt_calc {
	/// <summary>
	/// aggregate state of a medium at (T, P), as told by ts_media_properties.to_medium_.aggregate
	/// </summary>
	public enum tn_aggregate {
		/// <summary>
		/// Being first, unknown is also the default of an unset field.
		/// </summary>
		unknown,	// between the dew and the bubble line of a refrigerant
		liquid,
		gas,
		illegal		// the medium cannot exist in this state at (T, P)
		}
	} // ns_wt_calc
