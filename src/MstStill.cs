using Microsoft.Data.Sqlite;

/// <summary>
/// m_still の1行（CIMstStill と同じ列）
/// </summary>
public class MstStill : CIMstStill
{
}

/// <summary>
/// m_still を主キーで引く
/// </summary>
public class ModMasterStill
{
	/// <summary>
	/// id の行。なければ null
	/// </summary>
	public MstStill FindByPK(int id)
	{
		var rows = DataControllerBase.Select(typeof(MstStill), SqlDBInstance.MasterDB, "m_still", "id = $id", new SqliteParameter("$id", id));
		return rows.Count > 0 ? (MstStill)rows[0] : null;
	}
}
