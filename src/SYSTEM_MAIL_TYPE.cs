/// <summary>
/// Form numbers (Post.formNo) of system mails.
/// </summary>
public enum SYSTEM_MAIL_TYPE
{
    FRIENDSHIP = 10,
}
