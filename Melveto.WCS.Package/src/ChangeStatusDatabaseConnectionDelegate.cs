/*
 * Delegate type reporting a database connection state as one Boolean flag.
 */
using System;

namespace Melveto.WCS.Package
{
	internal delegate void ChangeStatusDatabaseConnectionDelegate(Boolean Connected);
}
