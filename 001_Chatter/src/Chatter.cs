/*
 * Text given to the chatter is split into a word array and classified, and then handed to the
 * question answerer for a default conversation or an order. The reply goes out through the
 * ChatterSay event. A sentence type outside those two cases gets no reply.
 */
using System;
using SemanticMemory;

namespace Chatter
{
   public class Chatter {

      public delegate void ChatterSaysHandler(string text);
      public event ChatterSaysHandler ChatterSay;
      private QuestionAnswerer QA;
      private String resourcesPath;

      /// <summary>
      /// The same resource path builds the answerer and is passed again on each answer call.
      /// </summary>
      public Chatter(String resourceFilesPath) {
         this.resourcesPath = resourceFilesPath;
         this.QA = new QuestionAnswerer(resourcesPath);
      }

      public void SayToChatter(String textToSay) {
         String[] sentence = SentenceAnalyser.PrepareSentence(textToSay);
         switch (SentenceAnalyser.QualifySentence(sentence))
         {
             case SentenceType.DefaultConversation:
                 FireChatterSayEvent(QA.AnswerDefaultConversation(sentence, resourcesPath));
                 break;
             case SentenceType.Order:
                 FireChatterSayEvent(QA.AnswerOrder(sentence, resourcesPath));
                 break;
         }
      }

      public void FireChatterSayEvent(String text) {
         // With no subscribers the answer is dropped silently.
         if (ChatterSay != null) ChatterSay(text);
      }

   }
}
