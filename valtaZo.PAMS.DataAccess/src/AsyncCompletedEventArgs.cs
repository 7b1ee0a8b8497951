/*
 * Event arguments that add list-load results and a login token to the standard error, cancellation
 * and user-state fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace valtaZo.PAMS.DataAccess
{
	public class GetListCompletedEventArgs<T> : AsyncCompletedEventArgs
	{
		public GetListCompletedEventArgs(Exception error, bool cancelled, object userState, IList<T> entities) : base(error, cancelled, userState)
		{
			// A null list leaves Entities null rather than empty. Otherwise the list is wrapped,
			// not copied, so later changes to it show through.
			if (entities != null)
			{
				Entities = new ReadOnlyCollection<T>(entities);
			}
		}

		public ReadOnlyCollection<T> Entities { get; private set; }
	}

	public class LoginCompletedEventArgs : AsyncCompletedEventArgs
	{
		public LoginCompletedEventArgs(Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
		{
		}


		public SessionToken Token { get; set; }
	}
}
