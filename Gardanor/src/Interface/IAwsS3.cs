namespace Gardanor.Interface
{
    /// <summary>
    /// The bucket operations of the add-in, implemented by AwsS3Service.
    /// </summary>
    public interface IAwsS3
    {
    }
}
