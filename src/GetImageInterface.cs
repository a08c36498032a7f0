/// <summary>
/// The source of the screen image that ImageCutManager cuts the page from.
/// </summary>
public interface GetImageInterface
{
    void getScreenImage();
}
