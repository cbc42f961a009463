/*
 * Records and checks user approval in Firestore. AddUserAsync writes a document keyed by uid with
 * the email and a "pending" status, and both readers look up that same document.
 * GetUserStatusAsync treats a missing document or field as "pending". IsUserApprovedAsync returns
 * true only for the exact, case-sensitive status "approved".
 */
using System;
using System.Threading.Tasks;
using Google.Cloud.Firestore;

namespace Gardanor.Services
{
    /// <summary>
    /// User approval records are stored in the "UsersForGardanor" collection, with one document per
    /// uid.
    /// </summary>
    public class FirebaseUserService
    {
        private readonly FirestoreDb _firestoreDb;

        public FirebaseUserService(string projectId)
        {
            // FirestoreDb.Create finds credentials through Application Default Credentials for the
            // given project.
            _firestoreDb = FirestoreDb.Create(projectId);
        }

        public async Task AddUserAsync(string uid, string email)
        {
            DocumentReference docRef = _firestoreDb.Collection("UsersForGardanor").Document(uid);
            // SetAsync without merge replaces the whole document, so adding an existing uid again
            // resets its status to "pending".
            await docRef.SetAsync(new { Email = email, Status = "pending" });
        }

        public async Task<string> GetUserStatusAsync(string uid)
        {
            DocumentReference docRef = _firestoreDb.Collection("UsersForGardanor").Document(uid);
            DocumentSnapshot doc = await docRef.GetSnapshotAsync();
            if (doc.Exists && doc.ContainsField("Status"))
            {
                // The stored status is returned as is, so values other than "pending" or
                // "approved" pass straight through.
                return doc.GetValue<string>("Status");
            }
            return "pending";
        }
        public async Task<bool> IsUserApprovedAsync(string uid)
        {
            DocumentReference docRef = _firestoreDb.Collection("UsersForGardanor").Document(uid);
            DocumentSnapshot doc = await docRef.GetSnapshotAsync();

            if (doc.Exists && doc.ContainsField("Status"))
            {
                string status = doc.GetValue<string>("Status");
                return status == "approved";
            }

            return false;
        }
    }
}
