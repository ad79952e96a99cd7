using Df.Common.Forms;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Reflection;
using Df.Common.Model;
using Df.Framework.Common;

namespace Df.Business.Forms
{
    public class FormBusiness : BaseBusiness<DForm>, IFormBusiness
    {

#region Read Form

        public DForm Get(int id = 0)
        {
            // The base Get releases its context; a later call on this instance builds a fresh one.
            return Get(f => f.Id == id);
        }

        public IQueryable<DForm> Get(string refEntityName)
        {
            return GetList(x => x.RefEntityName == refEntityName);
        }

#endregion


#region Update Form

        /// <summary>
        /// Find loads the stored copy, so base.Update copies the given form's values onto it and
        /// saves them.
        /// </summary>
        public void Update(DForm DForm)
        {
            DataContext.Set<DForm>().Find(DForm.Id);
            base.Update(DForm);
        }

        public void Update(int DFormId, Type refEntityType, int refEntityId)
        {

            var DForm = DataContext.Set<DForm>().Find(DFormId);
            // Stores only the short type name, without namespace, so two ref types with the same
            // name in different namespaces cannot be told apart.
            DForm.RefEntityName = refEntityType.Name;
            DForm.RefEntityId = refEntityId;
            base.Update(DForm);
        }

        public OperationStatus Update(int DFormId, string jsonElements)
        {
            var oStatus = base.UpdateProperty(DFormId, "JsonElements", jsonElements);
            // UpdateProperty has already saved, so this extra Save usually finds nothing to write
            // and reports false. Its result is discarded; UpdateProperty's status is returned.
            base.Save();
            return oStatus;
        }
#endregion

#region Delete Form

        public OperationStatus Delete(int DFormId)
        {
            return base.Delete(DFormId);
        }

#endregion
#region Create + Edit Form


        /// <summary>
        /// Id 0 means a new form. Any other Id is treated as an existing row.
        /// </summary>
        public void CreateEdit(DForm DForm, Type refType)
        {
            if (DForm.Id == 0)
            {
                Create(DForm);
            }
            else
            {
                base.Update(DForm);
            }

            // The ref entity type must have a "DForm_Id" property, and RefEntityId must exist.
            // Otherwise Find yields null and Entry throws, which nothing here catches.
            var refEntity = DataContext.Set(refType).Find(DForm.RefEntityId);
            // Uses DForm.Id after Create so a newly inserted form links by its generated key.
            DataContext.Entry(refEntity).Property("DForm_Id").CurrentValue = DForm.Id;
            DataContext.SaveChanges();
        }

        public void Create(DForm DForm)
        {

            base.Create(DForm);

        }

        #endregion



        
#region Fill Form with data
        /// <summary>
        /// Only DfTextBox elements whose Name equals a public instance property of data are filled.
        /// Null property values leave the text box unchanged.
        /// </summary>
        public void SectionFillTextBoxData(DfSection section, object data)
        {

            PropertyInfo[] dataProperties = data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);


            
            foreach (DfBaseElement element in section.Elements)
            {
                // Find corresponding propterty name if exists:
                var dataProp = dataProperties.SingleOrDefault(d => d.Name == element.Name);

                if (dataProp != null)
                {

                    if (element is DfTextBox)
                    {
                        // Get value of data 
                        object val = dataProperties.FirstOrDefault(d => d.Name == element.Name).GetValue(data);
                        // Uses ToString with the current culture, so numbers and dates are
                        // formatted per thread culture.
                        if (val != null) (element as DfTextBox).Value = val.ToString();
                    }
                }
            }
        }
        

#endregion

    }
}
