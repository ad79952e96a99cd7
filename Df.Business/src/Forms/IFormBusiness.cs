using System;
using System.Linq;
using Df.Common.Forms;
using Df.Framework.Common;

namespace Df.Business.Forms
{
    /// <summary>
    /// Stores dynamic forms and links them to the entities they belong to.
    /// </summary>
    public interface IFormBusiness
    {
        DForm Get(int id = 0);
        IQueryable<DForm> Get(string refEntityName);
        void Update(DForm DForm);
        void Update(int DFormId, Type refEntityType, int refEntityId);
        OperationStatus Update(int DFormId, string jsonElements);
        OperationStatus Delete(int DFormId);
        void CreateEdit(DForm DForm, Type refType);
        void Create(DForm DForm);
        void SectionFillTextBoxData(DfSection section, object data);
    }
}
