using System;
using System.Collections.Generic;
using System.Drawing;
using MyMicroBalance.Function.Utility;

namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// A category of an account. Categories form a tree through ParentCategoryId (the empty Guid
    /// for a top category); ToString gives the full path, e.g. "Food ->Restaurant".
    /// </summary>
    public class Category
    {
        public const string PathDivider = " ->";

        private Datamodel datamodel;
        private string parentCategoryId;

        /// <summary>
        /// A new category with a fresh id.
        /// </summary>
        public Category(string name, string description, string parentCategoryId, string accountId, Datamodel datamodel)
            : this(Guid.NewGuid().ToString(), name, description, parentCategoryId, accountId, Color.Empty, DateTime.UtcNow, datamodel)
        {
        }

        public Category(string id, string name, string description, string parentCategoryId, string accountId, Color color, DateTime updated, Datamodel datamodel)
        {
            this.datamodel = datamodel;
            Id = id;
            Name = name;
            Description = description ?? string.Empty;
            ParentCategoryId = parentCategoryId;
            AccountId = accountId;
            Color = color;
            Updated = updated;
            SubCategoryList = new List<Category>();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The parent's id; null or empty is kept as the empty Guid (no parent).
        /// </summary>
        public string ParentCategoryId
        {
            get { return parentCategoryId; }
            set { parentCategoryId = string.IsNullOrEmpty(value) ? Guid.Empty.ToString() : value; }
        }

        public string AccountId { get; set; }

        public Color Color { get; set; }

        public DateTime Updated { get; set; }

        public List<Category> SubCategoryList { get; private set; }

        /// <summary>
        /// The parent in the account's tree; null for a top category.
        /// </summary>
        public Category ParentCategory { get; set; }

        /// <summary>
        /// Callers set it before reading the full path; ToString builds the path anew each time.
        /// </summary>
        public bool RenewFullName { get; set; }

        public string Fingerprint
        {
            get { return MD5.getMD5(AccountId + Id + Name + Description + ParentCategoryId + ColorTranslator.ToHtml(Color)); }
        }

        public void RefreshUpdateDateTime()
        {
            Updated = DateTime.UtcNow;
        }

        public override string ToString()
        {
            return ParentCategory == null ? Name : ParentCategory.ToString() + PathDivider + Name;
        }
    }
}
