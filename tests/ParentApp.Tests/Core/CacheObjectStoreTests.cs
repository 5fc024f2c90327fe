/*
 * Checks that CacheObjectStore, once started, serves an entry before its expiry and treats an
 * already-expired entry as absent. For an expired entry, HasObjectAsync returns false and
 * GetObjectAsync throws KeyNotFoundException.
 */
using AppFramework.Core.Persistence;

namespace ParentApp.Tests.Core;

public class CacheObjectStoreTests
{
    [Fact]
    public async Task ObjectIsServedUntilItExpires()
    {
        var store = new CacheObjectStore();
        store.Start("ParentApp");

        await store.InsertObjectAsync("product_photo_1_5", new byte[] { 1, 2 }, DateTimeOffset.Now.AddMinutes(10));
        // The expiry is one second in the past, so this entry is stale as soon as it is written.
        await store.InsertObjectAsync("product_photo_1_6", new byte[] { 3 }, DateTimeOffset.Now.AddSeconds(-1));

        Assert.Equal(new byte[] { 1, 2 }, await store.GetObjectAsync<byte[]>("product_photo_1_5"));
        Assert.False(await store.HasObjectAsync<byte[]>("product_photo_1_6"));
        await Assert.ThrowsAsync<KeyNotFoundException>(() => store.GetObjectAsync<byte[]>("product_photo_1_6"));
    }
}
