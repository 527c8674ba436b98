using System;
using System.Collections.Generic;

namespace ns_tools {
	// declaration only: the formula engine is written on main
	public class Calculator { }
	public class to_calc {
		public Dictionary<to_function_signature, to_function_signature> local_function_dict = new Dictionary<to_function_signature, to_function_signature>();
	}
}
