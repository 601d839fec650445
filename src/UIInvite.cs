/// <summary>
/// 友達招待ポップアップの中身
/// </summary>
public class UIInvite : PopupContentBase
{
}
