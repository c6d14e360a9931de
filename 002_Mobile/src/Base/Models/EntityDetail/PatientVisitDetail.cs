/*
 * Adds the patient's master patient index to the shared entity detail of a patient visit.
 */
using NorneLin.Integrations.Framework.API.Resources;

namespace Mobile.Base.Models.EntityDetail
{
    public class PatientVisitDetail : EntityDetail
    {
        public string MasterPatientIndex { get; set; }

        public PatientVisitDetail(PatientVisit patientVisit) : base(patientVisit)
        {
            // Reads through Patient without a null check, so the visit needs a patient.
            MasterPatientIndex = patientVisit.Patient.MasterPatientIndex;
        }
    }
}
