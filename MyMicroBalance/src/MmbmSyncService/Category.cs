/*
 * Moves a category between Datamodel.Category and the sync service. The constructor copies its
 * fields and writes its colour as text, and generateDatamodelCategory parses that text back into a
 * Color for a new model category.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace MyMicroBalance.MmbmSyncService
{
    /// <summary>
    /// Transfer form of a category. The colour travels as an HTML colour string, as the data file
    /// stores it.
    /// </summary>
    [DataContract]
    public class Category
    {
        [DataMember] public string Id;
        [DataMember] public string Name;
        [DataMember] public string Description;
        [DataMember] public string ParentCategoryId;
        [DataMember] public string AccountId;
        [DataMember] public string Color;
        [DataMember] public DateTime Updated;
        [DataMember] public string Fingerprint;

        public Category()
        {
        }

        public Category(Datamodel.Category category)
        {
            Id = category.Id;
            Name = category.Name;
            Description = category.Description;
            ParentCategoryId = category.ParentCategoryId;
            AccountId = category.AccountId;
            // ColorTranslator.ToHtml gives a colour name for named colours (Color.Red becomes
            // "Red") and "#RRGGBB" for others, so the alpha channel is lost.
            Color = ColorTranslator.ToHtml(category.Color);
            Updated = category.Updated;
            Fingerprint = category.Fingerprint;
        }

        public Datamodel.Category generateDatamodelCategory(Datamodel.Datamodel datamodel)
        {
            // A null Color string is replaced by "", which FromHtml turns into Color.Empty instead
            // of throwing; the Fingerprint is not passed to the model category.
            return new Datamodel.Category(Id, Name, Description, ParentCategoryId, AccountId, ColorTranslator.FromHtml(Color ?? ""), Updated, datamodel);
        }
    }
}
