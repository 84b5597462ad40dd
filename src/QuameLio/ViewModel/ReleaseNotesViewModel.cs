/*
 * Builds a rich-text document of release notes from the model's update data for display. Nested
 * headings are used: product at size 36, each project description at 20, each version at 18 and
 * each note at 14. UpdateData only forwards the model's value, and FlowDoc reads it, so the update
 * data must be present when the document is requested.
 */
namespace QuameLio.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Documents;
    using QuameLio.Model;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using DevExpress.Mvvm.UI;
    
    
    [POCOViewModel]
    public class ReleaseNotesViewModel : BaseNavigationViewModel {
        /// <summary>
        /// A new FlowDocument is built on each read, so repeated reads do not share blocks.
        /// </summary>
        public FlowDocument FlowDoc
        {
            get
            {
                FlowDocument doc = new FlowDocument();

                Paragraph paragraph;
                paragraph = new Paragraph(new Run(UpdateData.Product));
                paragraph.FontSize = 36;
                doc.Blocks.Add(paragraph);

                foreach (ProjectReleaseNotes note in UpdateData.ReleaseNotes)
                {
                    paragraph = new Paragraph(new Run(note.Project.sDescription));
                    paragraph.FontSize = 20;
                    paragraph.FontStyle = FontStyles.Italic;
                    paragraph.TextAlignment = TextAlignment.Left;
                    doc.Blocks.Add(paragraph);

                    foreach (VersionInfo v in note.Changes)
                    {
                        paragraph = new Paragraph(new Run(v.Version));
                        paragraph.FontSize = 18;
                        paragraph.FontStyle = FontStyles.Italic;
                        paragraph.TextAlignment = TextAlignment.Left;
                        doc.Blocks.Add(paragraph);

                        foreach (ReleaseNote d in v.ReleaseNotes)
                        {
                            // The arguments are reordered: Category "Bug", Id "42" and Description
                            // "Crash" give "Bug - 42 - Crash".
                            paragraph = new Paragraph(new Run(string.Format("{1} - {0} - {2}", d.Id, d.Category, d.Description)));
                            paragraph.FontSize = 14;
                            paragraph.TextAlignment = TextAlignment.Left;
                            doc.Blocks.Add(paragraph);
                            // Additional info becomes its own paragraph only when it is not blank.
                            if (!String.IsNullOrWhiteSpace(d.AdditionalInfo))
                            {


                                paragraph = new Paragraph(new Run(d.AdditionalInfo));
                                paragraph.FontSize = 14;
                                paragraph.TextAlignment = TextAlignment.Left;
                                doc.Blocks.Add(paragraph);
                            }
                        }
                    }
                }


                return doc;
            }

        }

        /// <summary>
        /// Reads the model's value on each access, so it reflects the latest update data.
        /// </summary>
        public UpdateInfo UpdateData
        {
            get
            {
                return PellaVelBootApp.Model.UpdateData;
            }
        }

    }
}
