/*
 * Empty abstract base whose protected constructor lets only derived classes create it.
 */
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using JalmeBex.Utility.Misc;

namespace JalmeBex.Utility.DataAccess
{
	public abstract class DBManagerBase
	{
		protected DBManagerBase() {}

	}
}
